// Stand-in for Unity's WWW: reads file:// addresses; any other address fails, as there is no network here.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW
    {
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public Texture2D texture { get; private set; }

        public WWW(string url)
        {
            isDone = true;
            if (url.StartsWith("file://") && File.Exists(url.Substring(7)))
            {
                texture = new Texture2D(2, 2);
                texture.name = Path.GetFileName(url);
            }
            else
            {
                error = "Cannot reach " + url;
            }
        }
    }
}
