/*
 * Tests for the non-visual library code: binary file and memory streams, a seeded random generator
 * with four selectable kinds, byte-string parsing and character helpers, an object pool, a
 * hash-keyed table, a thread wrapper and debug line drawing. The stream tests write a known byte
 * layout with BinaryWriter to a temp file and read it back field by field, so the order of writes
 * in Sample and of reads in the tests must match. The other tests build their inputs inline and
 * check the returned values, the exceptions and the counts directly.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class StreamTests
{
	static string MakeFile(byte[] kData)
	{
		string st = Path.GetTempFileName();
		File.WriteAllBytes(st, kData);
		return st;
	}

	static byte[] Sample()
	{
		var ms = new MemoryStream();
		var w = new BinaryWriter(ms);
		// Layout: short, ushort, int, uint, float, one bool byte, "ab cd\0" twice, ushorts 1 and
		// 2, two floats; 2+2+4+4+4+1+6+6+4+4+4 = 41 bytes, little-endian.
		w.Write((short)-7); w.Write((ushort)65000); w.Write(123456); w.Write(0xFFFFFFFEu); w.Write(2.5f); w.Write((byte)1);
		w.Write(Encoding.ASCII.GetBytes("ab cd\0")); w.Write(Encoding.ASCII.GetBytes("ab cd\0"));
		w.Write(new byte[] { 1, 0, 2, 0 }); w.Write(1.5f); w.Write(-3f);
		return ms.ToArray();
	}

	[Fact]
	public void FileStreamReadsEveryKind()
	{
		var k = new AFileStream();
		Assert.True(k.VOpen(MakeFile(Sample())));
		Assert.True(k.IsOpen());
		short n; ushort w; int i; uint dw; float f; bool b;
		k.ReadShort(out n); k.ReadWord(out w); k.ReadInteger(out i); k.ReadDword(out dw); k.ReadFloat(out f); k.ReadBool(out b);
		Assert.Equal(new object[] { (short)-7, (ushort)65000, 123456, 0xFFFFFFFEu, 2.5f, true }, new object[] { n, w, i, dw, f, b });
		// With false the string ends at whitespace; with true it keeps the space and runs to the
		// zero byte.
		Assert.Equal("ab", k.ReadString(false));
		k.Seek(3, SeekOrigin.Current);   // the space ended "ab"; "cd\0" is left of the first string
		Assert.Equal("ab cd", k.ReadString(true));
		var words = new ushort[2];
		// Read takes a byte count, not an element count: 4 bytes fill two ushorts and 8 bytes fill
		// two floats.
		Assert.Equal(4, k.Read(words, 4));
		Assert.Equal(new ushort[] { 1, 2 }, words);
		var floats = new float[2];
		k.Read(floats, 8);
		Assert.Equal(new[] { 1.5f, -3f }, floats);
		// All 41 bytes are consumed here; a bulk Read past the end returns 0, while a typed read
		// throws EndOfStreamException.
		Assert.Equal(k.Size(), k.Position());
		Assert.Equal(0, k.Read(new byte[4], 4));    // past the end
		Assert.Throws<EndOfStreamException>(() => { int x; k.ReadInteger(out x); });
		k.Close();
		Assert.False(k.IsOpen());
	}

	[Fact]
	public void MissingFileIsNotOpened()
	{
		// Both stream kinds report a missing path as not open instead of throwing.
		Assert.False(new AFileStream().VOpen("/nonexistent/file.bin"));
		var m = new AMemoryStream("/nonexistent/file.bin");
		Assert.False(m.IsOpen());
	}

	[Fact]
	public void MemoryStreamFromFileKeepsTheBytes()
	{
		byte[] kData = Sample();
		string stFile = MakeFile(kData);
		var m = new AMemoryStream(stFile);
		Assert.Equal(kData, m.GetBuffer());
		// FileShare.None succeeds only if nothing else holds the file open, and the reads after it
		// come from the copied buffer.
		using (new FileStream(stFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }   // the file is let go
		short n; m.ReadShort(out n);
		Assert.Equal(-7, n);
		Assert.Equal(kData.Length, m.Size());
	}

	[Fact]
	public void MemoryStreamCopiesFromTheInputsCurrentPosition()
	{
		var f = new AFileStream();
		f.VOpen(MakeFile(new byte[] { 1, 2, 3, 4 }));
		// The input is moved past its first byte before the memory stream is built from it.
		f.Seek(1, SeekOrigin.Begin);
		var m = new AMemoryStream(f);
		var k = new byte[4];
		// Size() bytes are copied from position 1: three arrive (2, 3, 4) and the rest stays zero.
		Assert.Equal(4, m.Size());
		Assert.Equal(4, m.Read(k, 4));
		Assert.Equal(new byte[] { 2, 3, 4, 0 }, k);
		Assert.Equal(new byte[] { 2, 3, 4, 0 }, m.GetBuffer());
	}
}

public class RandomTests
{
	[Fact]
	public void SameSeedRepeatsEachGenerator()
	{
		// For each type 0–3, two generators with the same seed must give the same 20 values.
		for (byte t = 0; t < 4; ++t)
		{
			var a = new ARandom(); var b = new ARandom();
			a.SetType(t); b.SetType(t);
			a.Init(1234); b.Init(1234);
			for (int i = 0; i < 20; ++i) Assert.Equal(a.Get(), b.Get());
		}
		var r = new ARandom();
		r.Init(0);
		// The first value after Init(0) is fixed for each method, so any change to a formula shows
		// up here.
		Assert.Equal(38, r.R_VC());
		r.Init(0);
		Assert.Equal(12345, r.R_AC());
		r.Init(0);
		Assert.Equal(0, r.R_BC());
		r.Init(0);
		Assert.Equal(0, r.R_MY());
	}

	[Fact]
	public void SetTypeFoldsItsArgument()
	{
		var a = new ARandom(); var b = new ARandom();
		// b has the same seed and gives the expected value of each method when called directly.
		a.Init(77); b.Init(77);
		a.SetType(5);   // 5 % 4 = 1: AC
		Assert.Equal(b.R_AC(), a.Get());
		a.SetType(7);   // 3: VC
		Assert.Equal(b.R_VC(), a.Get());
	}
}

public class CSUtilTests
{
	[Fact]
	public void TextHelpers()
	{
		// st is the static field below, and its non-ASCII letter makes this a real UTF-8 round
		// trip.
		byte[] k = ACSUtil.StringToBytes(ref st);
		Assert.Equal("héllo", Encoding.UTF8.GetString(k));
		Assert.Equal("héllo", ACSUtil.BytesToString(ref k));
		byte[] a = Encoding.ASCII.GetBytes("abc");
		Assert.Equal("abc", ACSUtil.BytesToString(ref a));
		Assert.True(ACSUtil.isspace('\t') && ACSUtil.isspace(' ') && !ACSUtil.isspace('a'));
		Assert.True(ACSUtil.isdigit('7') && !ACSUtil.isdigit('a'));
		Assert.True(ACSUtil.isalnum('Z') && !ACSUtil.isalnum('-'));
		// 127 and 10 are control codes, so isprint rejects them, while '~' (126) passes.
		Assert.True(ACSUtil.isprint('~') && !ACSUtil.isprint(127) && !ACSUtil.isprint(10));
		Assert.Equal('Q', ACSUtil.toupper('q'));
		Assert.Equal('1', ACSUtil.toupper('1'));
		int[] arr = { 1, 2 };
		ACSUtil.ClearArray(ref arr);
		Assert.Equal(new[] { 0, 0 }, arr);
		int x = 1, y = 2;
		ACSUtil.SwapValue(ref x, ref y);
		Assert.Equal((2, 1), (x, y));
	}
	static string st = "héllo";

	/// <summary>
	/// Both helpers append the zero byte the parsers stop at; the last case of each parse test
	/// leaves it out.
	/// </summary>
	static int Int(string s) { byte[] b = Encoding.ASCII.GetBytes(s + "\0"); return ACSUtil.BytesToInt(ref b); }
	static float Flt(string s) { byte[] b = Encoding.ASCII.GetBytes(s + "\0"); return ACSUtil.BytesToFloat(ref b); }

	[Fact]
	public void BytesToIntSkipsSpacesAndTakesOneSign()
	{
		Assert.Equal(-42, Int("  -42x"));
		Assert.Equal(17, Int("\t+17"));
		// Input with no digits gives 0, and a second sign after the first is not accepted.
		Assert.Equal(0, Int("abc"));
		Assert.Equal(0, Int("--5"));
		byte[] b = Encoding.ASCII.GetBytes("42");                     // no terminator after the last digit
		Assert.Equal(42, ACSUtil.BytesToInt(ref b));
	}

	[Fact]
	public void BytesToFloatReadsFractionAndExponent()
	{
		// The e may be upper or lower case, both mantissa and exponent may carry a sign, and a
		// trailing point with no digits is allowed.
		Assert.Equal(150f, Flt("1.5e2"), 3);
		Assert.Equal(2.35f, Flt(" 2.35"), 4);
		Assert.Equal(-0.025f, Flt("-2.5E-2"), 5);
		Assert.Equal(7f, Flt("+7."), 4);
		byte[] b = Encoding.ASCII.GetBytes("1.5e2");
		Assert.Equal(150f, ACSUtil.BytesToFloat(ref b), 3);
	}
}

public class PoolAndTableTests
{
	class Item { }

	[Fact]
	public void PoolGrowsByItsBatchWhenEmpty()
	{
		int iMade = 0;
		// The constructor makes its batch of 3 at once; the fourth pop finds the pool empty and
		// makes 3 more, for 6.
		var k = new AMemoryPool<Item>(3, () => { iMade++; return new Item(); });
		Assert.Equal(3, iMade);
		var a = k.pop(); k.pop(); k.pop();
		Assert.Equal(3, iMade);
		k.pop();
		Assert.Equal(6, iMade);
		k.push(a);
		// A pushed item is the next one popped.
		Assert.Same(a, k.pop());
		// With a batch of 0 a refill adds nothing, so pop on the empty pool throws
		// InvalidOperationException.
		var empty = new AMemoryPool<Item>(0, () => new Item());
		Assert.Throws<InvalidOperationException>(() => empty.pop());
	}

	/// <summary>
	/// Wraps IHashTable's Add, Get, IsContain and Delete in public methods the test can call.
	/// </summary>
	class Table : IHashTable
	{
		public void AddName(string st, object o) { Add(ref st, o); }
		public void AddHash(int h, object o) { Add(h, o); }
		public object Find(int h) { return Get(h); }
		public bool Has(int h) { return IsContain(h); }
		public void Remove(int h) { Delete(h); }
	}

	[Fact]
	public void TableByNameHash()
	{
		var t = new Table();
		t.AddName("worker", "W");
		t.AddHash(Const.HashCode.eHASH_HERO, "H");
		// Entries are keyed by string.GetHashCode, so a name and its hash constant reach the same
		// entry whichever form was used to add it.
		Assert.Equal("W", t.Find(Const.HashCode.eHASH_WORKER));
		Assert.Equal("H", t.Find("hero".GetHashCode()));
		Assert.True(t.Has(Const.HashCode.eHASH_HERO));
		Assert.Null(t.Find(Const.HashCode.eHASH_TAPE));
		// Adding the same name a second time throws ArgumentException.
		Assert.Throws<ArgumentException>(() => t.AddName("worker", "again"));
		t.Remove(Const.HashCode.eHASH_WORKER);
		Assert.False(t.Has(Const.HashCode.eHASH_WORKER));
	}
}

public class ThreadTests
{
	class Counter : AThread
	{
		/// <summary>
		/// Static so the test can read them from its own thread; the count is raised with
		/// Interlocked, and volatile keeps the polling loop from reading a stale flag.
		/// </summary>
		public static int ms_iCount;
		public static volatile bool ms_bStarted;
		/// <summary>
		/// The test never calls a start method, so base(true) must start the thread.
		/// </summary>
		public Counter() : base(true) { }
		public override void VRun()
		{
			ms_bStarted = true;
			while (true) { Interlocked.Increment(ref ms_iCount); Thread.Sleep(1); }
		}
	}

	[Fact]
	public void RunsOnItsOwnThreadUntilAborted()
	{
		var k = new Counter();
		// Waits up to about 2 s (200 × 10 ms) for the thread to begin.
		for (int i = 0; i < 200 && !Counter.ms_bStarted; ++i) Thread.Sleep(10);
		Assert.True(Counter.ms_bStarted);
		k.Abort();
		// The 50 ms wait lets a last increment land; a count unchanged over the next 100 ms shows
		// the loop has stopped.
		Thread.Sleep(50);
		int iAfter = Counter.ms_iCount;
		Thread.Sleep(100);
		Assert.Equal(iAfter, Counter.ms_iCount);
	}
}

public class DrawArrowTests
{
	[Fact]
	public void ArrowsDrawShaftAndHead()
	{
		// Draw calls append to these recorded line lists, so both are cleared first.
		Debug.Lines.Clear(); Gizmos.Lines.Clear();
		DrawArrow.ForDebug(Vector3.zero, new Vector3(0, 0, 2), Color.red);
		// The shaft and two head strokes make 3 lines, and the shaft ends at start + direction =
		// (0,0,2).
		Assert.Equal(3, Debug.Lines.Count);
		Assert.Equal(new Vector3(0, 0, 2), Debug.Lines[0].end);
		// The head strokes start at the tip and point back along the shaft, 0.25 long.
		Vector3 kStroke = Debug.Lines[1].end - Debug.Lines[1].start;
		Assert.Equal(new Vector3(0, 0, 2), Debug.Lines[1].start);
		Assert.Equal(0.25f, kStroke.magnitude, 3);
		Assert.True(kStroke.z < 0);
		// The two head strokes mirror each other in x.
		Assert.Equal(-Debug.Lines[1].end.x + 0, Debug.Lines[2].end.x, 3);
		DrawArrow.ForGizmo(Vector3.one, Vector3.right, new Color(0, 1, 0));
		Assert.Equal(3, Gizmos.Lines.Count);
		Assert.Equal(new Color(0, 1, 0), Gizmos.color);
	}

	[Fact]
	public void ColliderIsTwelveLinesAndNothingWithoutOne()
	{
		UnityHost.Reset();
		var go = new GameObject("box");
		go.transform.position = new Vector3(10, 0, 0);
		// A transform without a collider draws nothing.
		DrawArrow.DrawCollider(go.transform);
		Assert.Empty(Debug.Lines);
		var b = go.AddComponent<BoxCollider>();
		b.size = new Vector3(2, 2, 2);
		DrawArrow.DrawCollider(go.transform);
		// A box has 12 edges, and with size 2 centred at x = 10 each edge starts between x = 9 and
		// x = 11.
		Assert.Equal(12, Debug.Lines.Count);
		foreach (var l in Debug.Lines) Assert.InRange(l.start.x, 9f, 11f);
	}
}
