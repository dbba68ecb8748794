// Stand-in for the game's asset host: serves the asset-bundle path file, the version file and the
// (blank) bundles from the assets/ folder beside the server, under /Android/<version>/.
using System.IO;
using System.Net;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        const string AssetPrefix = "/Android/";

        /// <summary>
        /// /Android/<version>/path_check.txt is assets/path_check.txt; /Android/<version>/<path>/<rest>
        /// is assets/<rest>. Anything else under the prefix is 404.
        /// </summary>
        void ServeAsset(HttpListenerContext ctx, string path)
        {
            string[] parts = path.Substring(AssetPrefix.Length).Split('/');
            string root = Path.Combine(System.AppContext.BaseDirectory, "assets");
            string file = null;
            if (parts.Length == 2 && parts[1] == "path_check.txt")
            {
                file = Path.Combine(root, "path_check.txt");
            }
            else if (parts.Length >= 3 && parts[1] == File.ReadAllText(Path.Combine(root, "path_check.txt")).Trim())
            {
                file = Path.GetFullPath(Path.Combine(root, WebUtility.UrlDecode(string.Join("/", parts, 2, parts.Length - 2))));
            }
            if (file == null || !file.StartsWith(root) || !File.Exists(file))
            {
                Send(ctx, 404, new byte[0], "text/plain");
                return;
            }
            Send(ctx, 200, File.ReadAllBytes(file), "application/octet-stream");
        }
    }
}
