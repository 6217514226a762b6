using Assets.SelfCreated.Scripts.ConstDefine;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;

/// <summary>
/// Receives SqlManager's reports; isInit turns true once the local database is ready.
/// </summary>
public class SqlConstroller
{
    public static readonly SqlConstroller Instance = new SqlConstroller();

    public bool isInit;

    public void Execute(IMessage message)
    {
        switch (message.Name)
        {
            case MessageType.DATABASEINTIAL_SUCCESS:
                isInit = true;
                Util.Log(message.Body);
                break;
            case MessageType.EXECUTESQL_ERROR:
                Util.LogError(message);
                break;
            // DataBaseIntialError also comes after every successful insert, so it is only logged.
            default:
                Util.Log(message);
                break;
        }
    }
}
