/*
 * Writes an AudioClip, a Texture2D, a GameObject and a trailing int to one file through ES2Writer,
 * then reads them back in the same order with ES2Reader. A nested ES2Type lets the save code
 * handle the test's Score component as a single int. The GameObject is read twice: once as a new
 * object, then again after rewinding the stream, into an existing object.
 */
using System.IO;

public class EasySave2Tests : EngineTest
{
    public class Score : MonoBehaviour { public int points; }
    /// <summary>
    /// Saves Score as its points value alone. The reader must always use the fill-in-place
    /// overload, because the plain Read throws.
    /// </summary>
    public sealed class ES2_Score : ES2Type
    {
        public ES2_Score() : base(typeof(Score)) { }
        public override void Write(object data, ES2Writer writer) => writer.Write(((Score)data).points);
        public override object Read(ES2Reader reader) => throw new System.NotSupportedException();
        public override void Read(ES2Reader reader, object obj) => ((Score)obj).points = reader.Read<int>();
    }

    // J46: an AudioClip, a Texture2D and a GameObject with its components written together read back as written.
    [Fact]
    public void Clip_texture_and_game_object_read_back_as_written()
    {
        // 4 samples per channel × 2 channels = 8 floats, which matches the samples array exactly.
        var clip = AudioClip.Create("voice", 4, 2, 8000, false);
        var samples = new[] { 0.1f, -0.2f, 0.3f, -0.4f, 0.5f, -0.6f, 0.7f, -0.8f };
        clip.SetData(samples, 0);
        var tex = new Texture2D(2, 2) { filterMode = FilterMode.Point, anisoLevel = 4, wrapMode = TextureWrapMode.Clamp, mipMapBias = -0.5f };
        // 16 bytes for a 2×2 texture is 4 bytes per pixel, with values 15, 30, … 240.
        var pixels = Enumerable.Range(1, 16).Select(i => (byte)(i * 15)).ToArray();
        tex.LoadRawTextureData(pixels);
        var go = new GameObject("Saved", typeof(AudioSource));
        go.AddComponent<Score>().points = 42;

        var file = Path.Combine(Application.persistentDataPath, "es2.bytes");
        Directory.CreateDirectory(Application.persistentDataPath);
        using (var fs = File.Create(file))
        using (var w = new ES2Writer(fs))
        {
            w.Write(clip);
            w.Write(tex);
            w.Write(go);
            // The trailing int checks that each read above stops exactly where its value's data
            // ends.
            w.Write(7);
        }

        var existing = new GameObject("Existing");
        var kept = existing.AddComponent<Score>();
        using (var fs = File.OpenRead(file))
        using (var r = new ES2Reader(fs))
        {
            var c = r.Read<AudioClip>();
            Assert.Equal(("voice", 4, 2, 8000), (c.name, c.samples, c.channels, c.frequency));
            var back = new float[8];
            c.GetData(back, 0);
            Assert.Equal(samples, back);

            var t = r.Read<Texture2D>();
            Assert.Equal(pixels, t.GetRawTextureData());
            Assert.Equal((2, 2), (t.width, t.height));
            Assert.Equal((FilterMode.Point, 4, TextureWrapMode.Clamp, -0.5f), (t.filterMode, t.anisoLevel, t.wrapMode, t.mipMapBias));

            // Remembers where the GameObject's data begins, so the same data can be read a second
            // time below.
            var start = r.reader.BaseStream.Position;
            var g = r.Read<GameObject>();
            Assert.Equal(42, g.GetComponent<Score>().points);
            // Only Score comes back on the new object; the AudioSource it was saved with is not
            // restored.
            Assert.Null(g.GetComponent<AudioSource>());

            r.reader.BaseStream.Position = start;
            r.Read<GameObject>(ES2TypeManager.GetES2Type(typeof(GameObject)), existing);
            // Reading into an existing object reuses its Score instead of adding a second one, and
            // sets that Score's points to 42.
            Assert.Same(kept, Assert.Single(existing.GetComponents<Score>()));
            Assert.Equal(42, kept.points);
            Assert.Equal(7, r.Read<int>());
        }
    }
}
