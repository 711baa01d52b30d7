using System;
using System.Collections.Generic;
using System.IO;

namespace NorleZo.SecureTower.SkypeViewerPlugin
{
    /// <summary>
    /// PCM wave files. A call is recorded as one file per side; merged, each side becomes a channel
    /// of one file.
    /// </summary>
    public static class WAVFile
    {
        private class WaveData
        {
            public short Channels;
            public int SampleRate;
            public short BitsPerSample;
            public byte[] Data;

            public int FrameSize
            {
                // Bytes per frame, e.g. 2 channels of 16 bits: 2 * 16 / 8 = 4.
                get { return Channels * BitsPerSample / 8; }
            }

            public int Frames
            {
                // A trailing partial frame is not counted.
                get { return Data.Length / FrameSize; }
            }
        }

        /// <summary>
        /// Writes one file whose channels are those of the given files in order; a shorter
        /// recording is followed by silence. The file is made in tempPath and then copied.
        /// </summary>
        /// <exception cref="ApplicationException">A file is not PCM, or the files differ in sample rate or size.</exception>
        public static void MergeAudioFiles(string[] fileNames, string outputFileName, string tempPath)
        {
            // fileNames must not be empty; waves[0] throws otherwise.
            var waves = new List<WaveData>();
            foreach (string fileName in fileNames)
                waves.Add(Read(fileName));
            WaveData first = waves[0];
            // Channel counts may differ; only sample rate and sample size must match.
            if (waves.Exists(wave => wave.SampleRate != first.SampleRate || wave.BitsPerSample != first.BitsPerSample))
                throw new ApplicationException("The recordings differ in sample rate or sample size.");

            var merged = new WaveData { SampleRate = first.SampleRate, BitsPerSample = first.BitsPerSample };
            int frames = 0;
            foreach (WaveData wave in waves)
            {
                merged.Channels += wave.Channels;
                // The merged length is that of the longest recording.
                frames = Math.Max(frames, wave.Frames);
            }
            // Example: two mono 16-bit files of 1000 and 600 frames give 2 channels, 4-byte frames
            // and 4000 bytes; frames 600 to 999 keep silence in the second channel. 16-bit silence
            // is the zero the new array already holds.
            merged.Data = new byte[frames * merged.FrameSize];
            // 8-bit samples are unsigned, so their silence is 128.
            if (merged.BitsPerSample == 8)
            {
                for (int i = 0; i < merged.Data.Length; i++)
                    merged.Data[i] = 128;
            }

            for (int frame = 0; frame < frames; frame++)
            {
                int offset = frame * merged.FrameSize;
                foreach (WaveData wave in waves)
                {
                    if (frame < wave.Frames)
                        Buffer.BlockCopy(wave.Data, frame * wave.FrameSize, merged.Data, offset, wave.FrameSize);
                    // The offset moves on even past the end of a shorter recording, so every later
                    // file keeps its channel.
                    offset += wave.FrameSize;
                }
            }

            Directory.CreateDirectory(tempPath);
            string tempFileName = Path.Combine(tempPath, Guid.NewGuid() + ".wav");
            Write(merged, tempFileName);
            // Overwrites outputFileName if it exists.
            File.Copy(tempFileName, outputFileName, true);
            File.Delete(tempFileName);
        }

        private static WaveData Read(string fileName)
        {
            using (var reader = new BinaryReader(File.OpenRead(fileName)))
            {
                if (new string(reader.ReadChars(4)) != "RIFF")
                    throw new ApplicationException(fileName + " is not a wave file.");
                // The RIFF size is not used; chunks are walked to the end of the stream instead.
                reader.ReadInt32();
                if (new string(reader.ReadChars(4)) != "WAVE")
                    throw new ApplicationException(fileName + " is not a wave file.");

                var wave = new WaveData();
                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                {
                    string chunk = new string(reader.ReadChars(4));
                    int size = reader.ReadInt32();
                    // Chunks are padded to even length: a size of 17 puts the next chunk 18 bytes
                    // on.
                    long next = reader.BaseStream.Position + size + (size & 1);
                    if (chunk == "fmt ")
                    {
                        // Format tag 1 is uncompressed PCM.
                        if (reader.ReadInt16() != 1)
                            throw new ApplicationException(fileName + " is not PCM.");
                        wave.Channels = reader.ReadInt16();
                        wave.SampleRate = reader.ReadInt32();
                        // Byte rate and block align are skipped; Write derives both from channels,
                        // rate and sample size.
                        reader.ReadInt32();
                        reader.ReadInt16();
                        wave.BitsPerSample = reader.ReadInt16();
                    }
                    else if (chunk == "data")
                    {
                        wave.Data = reader.ReadBytes(size);
                    }
                    // Clamped so that a chunk claiming more than the file holds ends the loop.
                    reader.BaseStream.Position = Math.Min(next, reader.BaseStream.Length);
                }
                // Both a fmt and a data chunk are required.
                if (wave.Channels == 0 || wave.Data == null)
                    throw new ApplicationException(fileName + " has no wave data.");
                return wave;
            }
        }

        private static void Write(WaveData wave, string fileName)
        {
            using (var writer = new BinaryWriter(File.Create(fileName)))
            {
                writer.Write("RIFF".ToCharArray());
                // RIFF size after this field: 4 for "WAVE", 8 + 16 for the fmt chunk and 8 for the
                // data header, plus the samples.
                writer.Write(36 + wave.Data.Length);
                writer.Write("WAVE".ToCharArray());
                writer.Write("fmt ".ToCharArray());
                writer.Write(16);
                writer.Write((short)1);
                writer.Write(wave.Channels);
                writer.Write(wave.SampleRate);
                // Byte rate, e.g. 8000 Hz with 4-byte frames gives 32000.
                writer.Write(wave.SampleRate * wave.FrameSize);
                writer.Write((short)wave.FrameSize);
                writer.Write(wave.BitsPerSample);
                writer.Write("data".ToCharArray());
                writer.Write(wave.Data.Length);
                writer.Write(wave.Data);
            }
        }
    }
}
