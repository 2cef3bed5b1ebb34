/*
 * Maps a chosen server type to the app service and file store addresses. The type is fixed at
 * construction. BaseUrl and FileStoreUrl switch on it and throw for any type they have no case
 * for, so ApiUrl throws in the same cases as BaseUrl.
 */
using System;
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.Model.Config
{
    public class Connections
    {
        public ServerType ServerType { get; }

        public Connections(ServerType serverType)
        {
            ServerType = serverType;
        }
       

        private string BaseUrl
        {
            get
            {
                switch (ServerType)
                {
                    case ServerType.Local:
                        return "https://appservice-building-dev.example";
                    case ServerType.AndroidSimulator:
                        return "http://10.0.2.2/Milanor.Building.Web.AppService";
                    case ServerType.Production:
                        return "https://appservice-building.example";
                    case ServerType.Staging:
                        return "https://appservice-building-sta.example";
                    default:
                        throw new Exception("No BaseUrl set");
                }
            }
        }

        public string FileStoreUrl
        {
            get
            {
                switch (ServerType)
                {
                    case ServerType.Local:
                    // Unlike BaseUrl, Local and AndroidSimulator share the same dev file store
                    // address.
                    case ServerType.AndroidSimulator:
                        return "https://filestore-dev.example/public/filestore.ashx";
                    case ServerType.Staging:
                        return "https://filestore-sta.example/public/filestore.ashx";
                    case ServerType.Production:
                        return "https://filestore.example/public/filestore.ashx";
                    default:
                        throw new Exception("No FileStoreUrl set");
                }
            }
        }

        public string ApiUrl => BaseUrl + "/api/";

        public string ServerName => ServerType.ToString();

        public string IOsAppUpdateURL => "http://itunes.apple.com/lookup?bundleId=";
    }
}
