// Stand-in for an Ogg Vorbis encoder library (none is served): writes a valid Ogg Vorbis stream of the given length,
// channels and rate whose audio is silence; the sample values are not encoded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace OggVorbis
{
	public static class OggVorbisWriter
	{
		const int ShortBlock = 256;

		/// <summary>
		/// Unlike an encoder fed with PCM data, it takes only a sample count, so no recorded audio
		/// ever reaches the stream; only the channel count, rate and length carry over into it.
		/// </summary>
		public static byte[] Encode(int channels, int sampleRate, long samples)
		{
			var output = new MemoryStream();
			int sequence = 0;
			WritePage(output, new List<byte[]> { Identification(channels, sampleRate) }, 2, 0, ref sequence);
			var headers = new List<byte[]> { Comment(), Setup() };
			// Each one-byte audio packet is a short block whose floors are all unused: ShortBlock / 2 samples of silence.
			long blocks = (samples + ShortBlock / 2 - 1) / (ShortBlock / 2) + 1;
			if (blocks <= 1)
			{
				WritePage(output, headers, 4, 0, ref sequence);
				return output.ToArray();
			}
			WritePage(output, headers, 0, 0, ref sequence);
			var packets = new List<byte[]>();
			long granule = 0;
			for (long b = 0; b < blocks; b++)
			{
				packets.Add(new byte[] { 0 });
				granule = Math.Min(b * (ShortBlock / 2), samples);
				if (packets.Count == 200 || b == blocks - 1)
				{
					WritePage(output, packets, (byte)(b == blocks - 1 ? 4 : 0), b == blocks - 1 ? samples : granule, ref sequence);
					packets.Clear();
				}
			}
			return output.ToArray();
		}

		static byte[] Identification(int channels, int sampleRate)
		{
			var w = new BinaryWriter(new MemoryStream());
			w.Write((byte)1);
			w.Write(Encoding.ASCII.GetBytes("vorbis"));
			w.Write(0);
			w.Write((byte)channels);
			w.Write(sampleRate);
			w.Write(0);
			w.Write(0);
			w.Write(0);
			w.Write((byte)(11 << 4 | 8));
			w.Write((byte)1);
			return ((MemoryStream)w.BaseStream).ToArray();
		}

		static byte[] Comment()
		{
			var w = new BinaryWriter(new MemoryStream());
			w.Write((byte)3);
			w.Write(Encoding.ASCII.GetBytes("vorbis"));
			// The comment header names this fixed vendor text rather than the identification a
			// real encoder writes there, and it lists no user comments.
			byte[] vendor = Encoding.ASCII.GetBytes("stand-in");
			w.Write(vendor.Length);
			w.Write(vendor);
			w.Write(0);
			w.Write((byte)1);
			return ((MemoryStream)w.BaseStream).ToArray();
		}

		// One two-entry codebook, one empty floor 1, one empty residue 0, one mapping and one short-block mode.
		static byte[] Setup()
		{
			var bits = new Bits();
			bits.Add(0, 8);
			bits.Add(0x564342, 24);
			bits.Add(1, 16);
			bits.Add(2, 24);
			bits.Add(0, 1);
			bits.Add(0, 1);
			bits.Add(0, 5);
			bits.Add(0, 5);
			bits.Add(0, 4);
			bits.Add(0, 6);
			bits.Add(0, 16);
			bits.Add(0, 6);
			bits.Add(1, 16);
			bits.Add(0, 5);
			bits.Add(0, 2);
			bits.Add(8, 4);
			bits.Add(0, 6);
			bits.Add(0, 16);
			bits.Add(0, 24);
			bits.Add(0, 24);
			bits.Add(0, 24);
			bits.Add(0, 6);
			bits.Add(0, 8);
			bits.Add(0, 3);
			bits.Add(0, 1);
			bits.Add(0, 6);
			bits.Add(0, 16);
			bits.Add(0, 1);
			bits.Add(0, 1);
			bits.Add(0, 2);
			bits.Add(0, 8);
			bits.Add(0, 8);
			bits.Add(0, 8);
			bits.Add(0, 6);
			bits.Add(0, 1);
			bits.Add(0, 16);
			bits.Add(0, 16);
			bits.Add(0, 8);
			bits.Add(1, 1);
			var packet = new List<byte> { 5 };
			packet.AddRange(Encoding.ASCII.GetBytes("vorbis"));
			packet.AddRange(bits.bytes);
			return packet.ToArray();
		}

		class Bits
		{
			public readonly List<byte> bytes = new List<byte>();
			int used = 8;

			public void Add(long value, int count)
			{
				for (int i = 0; i < count; i++)
				{
					if (used == 8)
					{
						bytes.Add(0);
						used = 0;
					}
					if ((value >> i & 1) != 0)
						bytes[bytes.Count - 1] |= (byte)(1 << used);
					used++;
				}
			}
		}

		static void WritePage(Stream output, List<byte[]> packets, byte type, long granule, ref int sequence)
		{
			var lacing = new List<byte>();
			var body = new List<byte>();
			foreach (byte[] packet in packets)
			{
				int left = packet.Length;
				for (; left >= 255; left -= 255)
					lacing.Add(255);
				lacing.Add((byte)left);
				body.AddRange(packet);
			}
			var page = new List<byte>();
			page.AddRange(Encoding.ASCII.GetBytes("OggS"));
			page.Add(0);
			page.Add(type);
			page.AddRange(BitConverter.GetBytes(granule));
			page.AddRange(BitConverter.GetBytes(1));
			page.AddRange(BitConverter.GetBytes(sequence++));
			page.AddRange(new byte[4]);
			page.Add((byte)lacing.Count);
			page.AddRange(lacing);
			page.AddRange(body);
			byte[] bytes = page.ToArray();
			BitConverter.GetBytes(Crc(bytes)).CopyTo(bytes, 22);
			output.Write(bytes, 0, bytes.Length);
		}

		static uint Crc(byte[] data)
		{
			uint crc = 0;
			foreach (byte b in data)
			{
				crc ^= (uint)b << 24;
				for (int i = 0; i < 8; i++)
					crc = (crc & 0x80000000) != 0 ? crc << 1 ^ 0x04c11db7 : crc << 1;
			}
			return crc;
		}
	}
}
