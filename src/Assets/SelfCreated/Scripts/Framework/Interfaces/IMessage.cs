namespace Assets.SelfCreated.Scripts.Framework.Interfaces
{
    /// <summary>
    /// Name says what happened, Body carries it (an HTTPResponse for network replies), Type is a
    /// sub-kind or, for loading messages, the cancel button's label.
    /// </summary>
    public interface IMessage
    {
        string Name { get; }
        object Body { get; }
        string Type { get; }
    }
}
