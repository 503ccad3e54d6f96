using System.Text.RegularExpressions;
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess.Internal
{
    public class AuthorizedRequest
    {
        // Google Drive can't be reached here: a sheet's export is asked of this machine instead, at
        // driveUrl + spreadsheet id + "/" + gid + ".tsv" (driveUrl: a file:// folder or an http://localhost server).
        public static string driveUrl = "http://localhost:8080/";

        public virtual WWW Send(string url)
        {
            Match sheet = Regex.Match(url, "id=([^&]*)&gid=([^&]*)");
            return new WWW(driveUrl + sheet.Groups[1].Value + "/" + sheet.Groups[2].Value + ".tsv");
        }
    }
}
