namespace Assets.SelfCreated.Scripts.Manager.Interface
{
    /// <summary>
    /// What TimerManager calls on each tick of a TimerInfo.
    /// </summary>
    public interface ITimerBehaviour
    {
        void TimerUpdate();
    }
}
