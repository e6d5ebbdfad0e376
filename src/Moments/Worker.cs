// Stand-in for Moments' Worker: encodes the frames on its own thread and reports progress and the saved file through its callbacks, on that thread as Moments does.
using System;
using System.Collections.Generic;
using System.Threading;
using Moments.Encoder;

namespace Moments
{
    public sealed class Worker
    {
        /// <summary>
        /// Shared id counter for all workers.
        /// </summary>
        static int workerId = 1;

        readonly Thread m_Thread;
        readonly int m_Id;

        /// <summary>
        /// All of these public fields must be set before Start, since Run reads them on the worker
        /// thread.
        /// </summary>
        public List<GifFrame> m_Frames;
        public GifEncoder m_Encoder;
        public string m_FilePath;
        public Action<int, string> m_OnFileSaved;
        public Action<int, float> m_OnFileSaveProgress;

        public Worker(System.Threading.ThreadPriority priority)
        {
            // Interlocked keeps ids distinct when workers are built on several threads; with the
            // counter starting at 1, the first id is 1 and the next is 2.
            m_Id = Interlocked.Increment(ref workerId) - 1;
            m_Thread = new Thread(Run) { Priority = priority, Name = "Moments Worker " + m_Id };
        }

        public void Start()
        {
            m_Thread.Start();
        }

        void Run()
        {
            try
            {
                m_Encoder.Start(m_FilePath);
                for (int i = 0; i < m_Frames.Count; i++)
                {
                    m_Encoder.AddFrame(m_Frames[i]);
                    if (m_OnFileSaveProgress != null)
                    {
                        // Progress is reported after each frame as i over the count, so it never
                        // reaches 1: with 4 frames the values are 0, 0.25, 0.5 and 0.75.
                        m_OnFileSaveProgress(m_Id, (float)i / (float)m_Frames.Count);
                    }
                }
                m_Encoder.Finish();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                // A failed encode is logged and m_OnFileSaved is skipped, so the saved callback
                // only follows a finished file.
                return;
            }
            if (m_OnFileSaved != null)
            {
                m_OnFileSaved(m_Id, m_FilePath);
            }
        }
    }
}
