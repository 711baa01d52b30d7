using System;
using System.IO;
using NorleZo.SecureTower.SkypeViewerPlugin;
using Xunit;

namespace NorleZo.SecureTower.Tests
{
    public class SkypeViewerPluginTests
    {
        /// <summary>
        /// Writes a 44-byte header for PCM, mono, 8000 Hz, 16-bit, followed by the samples.
        /// </summary>
        private static string WriteMonoWave(short[] samples)
        {
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
            using (var writer = new BinaryWriter(File.Create(fileName)))
            {
                writer.Write("RIFF".ToCharArray());
                // The RIFF size counts the 36 header bytes after this field plus the data. Three
                // samples give 36 + 6 = 42.
                writer.Write(36 + samples.Length * 2);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(8000);
                // Byte rate is 8000 samples × 2 bytes = 16000, and block align is 2 bytes per
                // frame.
                writer.Write(16000);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write("data".ToCharArray());
                writer.Write(samples.Length * 2);
                foreach (short sample in samples)
                    writer.Write(sample);
            }
            return fileName;
        }

        [Fact]
        public void TwoMonoRecordingsMergeIntoOneFileWithBoth()
        {
            string local = WriteMonoWave(new short[] { 1, 2, 3 });
            string remote = WriteMonoWave(new short[] { -1, -2 });
            string merged = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");

            // The two mono files are merged into one stereo file, local first and remote second.
            WAVFile.MergeAudioFiles(new[] { local, remote }, merged, Path.GetTempPath());

            using (var reader = new BinaryReader(File.OpenRead(merged)))
            {
                // Offset 22 holds the channel count and 24 the sample rate. Offset 40 holds the
                // data size: 6 samples × 2 bytes = 12.
                reader.BaseStream.Position = 22;
                Assert.Equal(2, reader.ReadInt16());
                Assert.Equal(8000, reader.ReadInt32());
                reader.BaseStream.Position = 40;
                Assert.Equal(12, reader.ReadInt32());
                var samples = new short[6];
                for (int i = 0; i < samples.Length; i++)
                    samples[i] = reader.ReadInt16();
                // Samples are interleaved local, remote. The shorter remote track is padded with
                // 0.
                Assert.Equal(new short[] { 1, -1, 2, -2, 3, 0 }, samples);
            }
        }
    }
}
