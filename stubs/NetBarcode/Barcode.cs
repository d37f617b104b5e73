// A stand-in for the NetBarcode package, which NuGet does not serve here. It gives only the
// members TelteNo calls: the Barcode(data, width, height) constructor and SaveImageFile, with
// ImageFormat.Png. The barcode is drawn as Code 128 through ZXing.Net and written as a PNG by
// hand (8-bit grayscale, no System.Drawing), so it also runs on Linux.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using ZXing;
using ZXing.Common;
using ZXing.OneD;

namespace NetBarcode
{
    public enum ImageFormat
    {
        Png
    }

    public class Barcode
    {
        private readonly BitMatrix matrix;

        // Encodes the data as Code 128 at width x height pixels. Data Code 128 cannot hold,
        // such as an empty string, throws here.
        public Barcode(string data, int width, int height)
        {
            matrix = new Code128Writer().encode(data, BarcodeFormat.CODE_128, width, height);
        }

        public void SaveImageFile(string path)
        {
            SaveImageFile(path, ImageFormat.Png);
        }

        // Writes the barcode as a PNG, black bars on white, replacing any existing file.
        public void SaveImageFile(string path, ImageFormat format)
        {
            int width = matrix.Width;
            int height = matrix.Height;

            // Each row is a filter byte (0 = none) followed by one gray byte per pixel.
            byte[] raw = new byte[(width + 1) * height];
            for (int y = 0; y < height; y++)
            {
                int row = y * (width + 1);
                for (int x = 0; x < width; x++)
                    raw[row + 1 + x] = matrix[x, y] ? (byte)0 : (byte)255;
            }

            byte[] idat;
            using (var compressed = new MemoryStream())
            {
                using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal))
                    zlib.Write(raw, 0, raw.Length);
                idat = compressed.ToArray();
            }

            byte[] ihdr = new byte[13];
            WriteBigEndian(ihdr, 0, (uint)width);
            WriteBigEndian(ihdr, 4, (uint)height);
            ihdr[8] = 8;  // bit depth
            ihdr[9] = 0;  // colour type: grayscale
            // compression, filter and interlace methods stay 0

            using (var file = File.Create(path))
            {
                file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                WriteChunk(file, "IHDR", ihdr);
                WriteChunk(file, "IDAT", idat);
                WriteChunk(file, "IEND", Array.Empty<byte>());
            }
        }

        // A PNG chunk: length, type, data, then the CRC-32 of type and data.
        private static void WriteChunk(Stream output, string type, byte[] data)
        {
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            byte[] number = new byte[4];

            WriteBigEndian(number, 0, (uint)data.Length);
            output.Write(number);
            output.Write(typeBytes);
            output.Write(data);

            uint crc = Crc32(0xFFFFFFFFu, typeBytes);
            crc = Crc32(crc, data) ^ 0xFFFFFFFFu;
            WriteBigEndian(number, 0, crc);
            output.Write(number);
        }

        private static readonly uint[] CrcTable = MakeCrcTable();

        private static uint[] MakeCrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }

        private static uint Crc32(uint crc, byte[] bytes)
        {
            foreach (byte b in bytes)
                crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc;
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
