// Stand-in for UnityEngine's Resources.Load and TextAsset: text assets are the .txt and .json files under the Resources
// folder beside the program (AppContext.BaseDirectory/Resources), named by their path without extension.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] bytes;
        internal TextAsset(byte[] data) { bytes = data; }

        /// <summary>The bytes read as UTF-8 (a byte order mark is dropped).</summary>
        public string text => new StreamReader(new MemoryStream(bytes), Encoding.UTF8).ReadToEnd();
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly string[] Extensions = { ".txt", ".json" };

        /// <summary>Only text assets exist as files: any other T, or a missing file, gives null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (var ext in Extensions)
                if (File.Exists(basePath + ext))
                    return new TextAsset(File.ReadAllBytes(basePath + ext)) { name = Path.GetFileName(path) } as T;
            return null;
        }
    }
}
