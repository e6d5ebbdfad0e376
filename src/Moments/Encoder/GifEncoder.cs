// Stand-in for Moments' GifEncoder (the animated GIF is written by the NuGet package SixLabors.ImageSharp). Lives beside Gif.cs because it takes the game assembly's GifFrame.
using System;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.PixelFormats;

namespace Moments.Encoder
{
    public class GifEncoder
    {
        readonly int m_Repeat;
        int m_FrameDelay;
        string m_FilePath;
        Image<Rgba32> m_Image;

        public GifEncoder(int repeat, int quality)
        {
            // Moments' quality is its NeuQuant sampling step (1 best, 20 fastest); ImageSharp's own quantizer takes its place.
            m_Repeat = repeat;
        }

        public void SetDelay(int ms)
        {
            m_FrameDelay = (int)Math.Round(ms / 10f);
        }

        public void Start(string file)
        {
            m_FilePath = file;
            m_Image = null;
        }

        public void AddFrame(GifFrame frame)
        {
            // Unity's pixel rows run bottom to top; a GIF's run top to bottom.
            var pixels = new Rgba32[frame.Width * frame.Height];
            for (int y = 0; y < frame.Height; y++)
            {
                int source = (frame.Height - 1 - y) * frame.Width;
                for (int x = 0; x < frame.Width; x++)
                {
                    var c = frame.Data[source + x];
                    pixels[y * frame.Width + x] = new Rgba32(c.r, c.g, c.b, 255);
                }
            }
            var image = Image.LoadPixelData(pixels, frame.Width, frame.Height);
            if (m_Image == null)
            {
                m_Image = image;
                // Moments writes no loop extension for repeat -1 (play once); ImageSharp's count 1 means the same.
                m_Image.Metadata.GetGifMetadata().RepeatCount = (ushort)(m_Repeat < 0 ? 1 : m_Repeat);
            }
            else
            {
                m_Image.Frames.AddFrame(image.Frames.RootFrame);
                image.Dispose();
            }
            m_Image.Frames[m_Image.Frames.Count - 1].Metadata.GetGifMetadata().FrameDelay = m_FrameDelay;
        }

        public void Finish()
        {
            if (m_Image == null)
            {
                throw new InvalidOperationException("GifEncoder.Finish: no frames were added");
            }
            m_Image.SaveAsGif(m_FilePath, new SixLabors.ImageSharp.Formats.Gif.GifEncoder { ColorTableMode = GifColorTableMode.Local });
            m_Image.Dispose();
            m_Image = null;
        }
    }
}
