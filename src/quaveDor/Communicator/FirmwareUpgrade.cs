using System.IO;
using System.Net;

namespace quaveDor.Communicator
{
    /// <summary>
    /// Upgrades an AntMiner's firmware (any file but the merge ones, which go through the browser)
    /// by uploading the file to the miner's upgrade page.
    /// </summary>
    public class FirmwareUpgrade
    {
        public string Update(string ip, string path)
        {
            Ant_S9.HttpRequestClient client = new Ant_S9.HttpRequestClient();
            client.SetFieldValue("firmware", Path.GetFileName(path), "application/octet-stream", File.ReadAllBytes(path));
            return client.Upload("http://" + ip + "/cgi-bin/upgrade.cgi", new NetworkCredential("root", "root"));
        }
    }
}
