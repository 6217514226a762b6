using Assets.SelfCreated.Scripts.Framework.Core;

/// <summary>
/// Base of the managers Main adds to the GameManager object; the manager accessors come from Base.
/// </summary>
public class Manager : Base
{
}
