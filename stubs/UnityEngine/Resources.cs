// Stand-in for the engine's (Unity's) Resources folder and its asset types. Assets are files under
// the build output's Resources folder: JSON for ScriptableObjects and prefabs (a "$type" key names
// the class), WAV clips, PNG pictures and text. Written from the game's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Load checks a cache keyed by the path, plus the type name for Sprite and TextAsset requests.
    /// On a miss it builds the asset from the first matching file under folder and caches it. Text
    /// files and TextAsset requests give text, WAV files give a clip, and PNG files give a texture
    /// or a sprite. JSON files give either a prefab GameObject tree, built while
    /// Player.buildingAsset is set, or a new instance filled by the shared serializer.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>The folder the assets are read from.</summary>
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string aPath) where T : Object { return Load(aPath, typeof(T)) as T; }
        public static Object Load(string aPath) { return Load(aPath, typeof(Object)); }

        public static Object Load(string aPath, Type aType)
        {
            string key = aPath + "|" + (aType == typeof(Sprite) || aType == typeof(TextAsset) ? aType.Name : "");
            if (cache.TryGetValue(key, out var cached) && cached) return aType.IsInstanceOfType(cached) ? cached : null;
            // Only these four file kinds are tried, in this order, whereas the engine's Resources
            // finds any imported asset at the path.
            string file = new[] { ".json", ".wav", ".png", ".txt" }.Select(e => Path.Combine(folder, aPath + e)).FirstOrDefault(File.Exists);
            if (file == null) return null;
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            string ext = Path.GetExtension(file);
            if (aType == typeof(TextAsset) || ext == ".txt") asset = new TextAsset(File.ReadAllText(file));
            else if (ext == ".wav") asset = AudioClip.FromWav(File.ReadAllBytes(file), name);
            else if (ext == ".png")
            {
                var tex = Texture2D.FromPng(File.ReadAllBytes(file));
                tex.name = name;
                asset = aType == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
            }
            else asset = FromJson(JObject.Parse(File.ReadAllText(file)), aType);
            asset.name = name;
            cache[key] = asset;
            return aType.IsInstanceOfType(asset) ? asset : null;
        }

        internal static void Clear() { cache.Clear(); }

        static Object FromJson(JObject aJson, Type aType)
        {
            string typeName = (string)aJson["$type"];
            if (typeName == "GameObject") return BuildPrefab(aJson);
            Type t = typeName != null ? FindType(typeName) : aType;
            var asset = (Object)(typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : Activator.CreateInstance(t, true));
            Populate(aJson, asset);
            return asset;
        }

        static void Populate(JObject aJson, object aTarget)
        {
            var data = (JObject)aJson.DeepClone();
            data.Remove("$type");
            using (var reader = data.CreateReader()) Serialization.serializer.Populate(reader, aTarget);
        }

        internal static Type FindType(string aName)
        {
            if (types.TryGetValue(aName, out var t)) return t;
            var assemblies = new[] { Player.gameAssembly, typeof(Object).Assembly }.Where(a => a != null);
            t = assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(x => x.FullName == aName)
                ?? assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(x => x.Name == aName && typeof(Object).IsAssignableFrom(x));
            types[aName] = t;
            return t;
        }

        /// <summary>A prefab: a GameObject tree kept out of the scene; Instantiate brings copies in.</summary>
        static GameObject BuildPrefab(JObject aJson)
        {
            bool before = Player.buildingAsset;
            Player.buildingAsset = true;
            try { return Build(aJson, null); }
            finally { Player.buildingAsset = before; }
        }

        static GameObject Build(JObject aJson, Transform aParent)
        {
            var go = new GameObject((string)aJson["name"] ?? "GameObject");
            go.tag = (string)aJson["tag"] ?? "Untagged";
            go.layer = (int?)aJson["layer"] ?? 0;
            foreach (JObject c in aJson["components"] ?? new JArray())
            {
                Type t = FindType((string)c["$type"]);
                Component comp = t == typeof(RectTransform) ? go.AddComponent<RectTransform>() : go.components.FirstOrDefault(x => x.GetType() == t) ?? go.AddComponent(t);
                Populate(c, comp);
            }
            if (aParent != null) go.transform.SetParent(aParent, false);
            go.transform.localPosition = V(aJson["position"], Vector3.zero);
            go.transform.localEulerAngles = V(aJson["rotation"], Vector3.zero);
            go.transform.localScale = V(aJson["scale"], Vector3.one);
            foreach (JObject child in aJson["children"] ?? new JArray()) Build(child, go.transform);
            if (aJson["active"] != null && !(bool)aJson["active"]) go.SetActive(false);
            return go;
        }

        static Vector3 V(JToken aToken, Vector3 aDefault) { return aToken == null ? aDefault : aToken.ToObject<Vector3>(Serialization.serializer); }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string aText) { text = aText; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        Color[] pixels;

        public Texture2D(int aWidth, int aHeight) : this(aWidth, aHeight, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// The format and mip-chain arguments are ignored and pixels are kept as Color values,
        /// unlike Unity, where the texture keeps the format it was given.
        /// </summary>
        public Texture2D(int aWidth, int aHeight, TextureFormat aFormat, bool aMipChain)
        {
            width = aWidth;
            height = aHeight;
            pixels = Enumerable.Repeat(new Color(0.8f, 0.8f, 0.8f, 1f), aWidth * aHeight).ToArray();
        }

        /// <summary>Reads the stand-in's frame: the renderer is not rebuilt, so the frame is one plain colour.</summary>
        public void ReadPixels(Rect aSource, int aDestX, int aDestY)
        {
            for (int y = 0; y < (int)aSource.height && y + aDestY < height; y++)
                for (int x = 0; x < (int)aSource.width && x + aDestX < width; x++)
                    pixels[(y + aDestY) * width + x + aDestX] = Screen.frameColor;
        }

        /// <summary>Nothing to upload: there is no graphics device.</summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    raw.WriteByte(B(c.r)); raw.WriteByte(B(c.g)); raw.WriteByte(B(c.b)); raw.WriteByte(B(c.a));
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new MemoryStream();
            ihdr.Write(BE(width)); ihdr.Write(BE(height)); ihdr.Write(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>A placeholder picture: its size is read from the header, its pixels are white.</summary>
        internal static Texture2D FromPng(byte[] aData)
        {
            int w = aData[16] << 24 | aData[17] << 16 | aData[18] << 8 | aData[19];
            int h = aData[20] << 24 | aData[21] << 16 | aData[22] << 8 | aData[23];
            var t = new Texture2D(w, h);
            t.pixels = Enumerable.Repeat(Color.white, w * h).ToArray();
            return t;
        }

        static byte B(float f) { return (byte)Mathf.Clamp(Mathf.Round(f * 255f), 0, 255); }
        static byte[] BE(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        static void Chunk(Stream aPng, string aType, byte[] aData)
        {
            byte[] type = System.Text.Encoding.ASCII.GetBytes(aType);
            aPng.Write(BE(aData.Length));
            aPng.Write(type);
            aPng.Write(aData);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in type.Concat(aData))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            aPng.Write(BE((int)~crc));
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D aTexture, Rect aRect, Vector2 aPivot)
        {
            return new Sprite { texture = aTexture, rect = aRect, pivot = aPivot, name = aTexture.name };
        }
    }
}
