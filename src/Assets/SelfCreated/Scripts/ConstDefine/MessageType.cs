/*
 * String identifiers for network results, database initialization, SQL execution and the loading
 * display. Several values differ from their field names, so compare against the constant rather
 * than a hand-typed string.
 */
using UnityEngine;

namespace Assets.SelfCreated.Scripts.ConstDefine
{
    public class MessageType
    {

        public const string NETWORK_Error = "NetworkError";
        public const string NETWORK_SUCCESS = "NetworkSuccess";
        public const string DATABASEINTIAL_ERROR = "DataBaseIntialError";
        public const string DATABASEINTIAL_SUCCESS = "DataBaseSuccess";
        public const string DATABASEINTIAL = "DataBasetial";
        public const string EXECUTESQL_SUCESS = "ExecuteSqlSucess";
        public const string EXECUTESQL_ERROR = "ExecuteSqlError";

        /// <summary>
        /// 显示加载
        /// </summary>
        public const string SHOW_LOADING = "ShowLoading";

        /// <summary>
        /// These values match the "Start" and "Stop" literals that SignBehaviours passes in new
        /// Message(...) to ShowLoadingConstroller.
        /// </summary>
        public const string LOADING_START = "Start";
        public const string LOADING_STOP = "Stop";
    }
}
