namespace Assets.SelfCreated.Scripts.Framework.Interfaces
{
    /// <summary>
    /// A command that Facade.RegisterCommand ties to a message name: each message of that name is
    /// handed to a new instance.
    /// </summary>
    public interface ICommand
    {
        void Execute(IMessage message);
    }
}
