using System.Text.RegularExpressions;
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess.Internal
{
    public class AuthorizedRequest
    {
        // A sheet's export is fetched from driveUrl + spreadsheet id + "/" + gid + ".tsv" instead of Google Drive
        // (driveUrl: a file:// folder or an http://localhost server).
        public static string driveUrl = "http://localhost:8080/";

        public virtual WWW Send(string url)
        {
            Match sheet = Regex.Match(url, "id=([^&]*)&gid=([^&]*)");
            // Example: "...id=abc&gid=0" loads driveUrl + "abc/0.tsv". Without both query values
            // the groups are empty and the path becomes driveUrl + "/.tsv".
            return new WWW(driveUrl + sheet.Groups[1].Value + "/" + sheet.Groups[2].Value + ".tsv");
        }
    }
}
