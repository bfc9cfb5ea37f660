// Stand-in for DirectShow's filter graph manager (DirectShowLib.FilterGraph), which is not
// available here. A plain class, not a COM object: it keeps state, time and events, renders a file
// as 16-bit stereo 44.1 kHz PCM (176,400 bytes a second), copies a source to a file writer, and
// posts its events to the window that SetNotifyWindow names. Nothing is heard.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace DirectShowLib
{
    public class FilterGraph : IGraphBuilder, IMediaControl, IMediaPosition, IMediaEventEx, IBasicAudio
    {
        private const int S_OK = 0;
        private const int E_ABORT = unchecked((int)0x80004004);
        private const int E_FILE_NOT_FOUND = unchecked((int)0x80070002);
        private const double BytesPerSecond = 176400.0;

        private static readonly MethodInfo s_wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

        private readonly object m_lock = new object();
        private readonly List<IBaseFilter> m_filters = new List<IBaseFilter>();
        private readonly Queue<EventCode> m_events = new Queue<EventCode>();
        private readonly Stopwatch m_clock = new Stopwatch();
        private System.Threading.Timer m_timer;
        private FilterState m_state = FilterState.Stopped;
        private double m_duration;
        private double m_position;
        private double m_stopTime;
        private double m_rate = 1.0;
        private int m_volume;
        private int m_balance;
        private IntPtr m_hwnd;
        private int m_message;
        private IntPtr m_instanceData;

        public FilterGraph()
        {
            m_timer = new System.Threading.Timer(OnTimer);
        }

        //---------------------------
        // IFilterGraph, IGraphBuilder
        //---------------------------
        int IFilterGraph.AddFilter(IBaseFilter filter, string name)
        {
            m_filters.Add(filter);
            return S_OK;
        }

        int IGraphBuilder.AddSourceFilter(string fileName, string filterName, out IBaseFilter filter)
        {
            filter = null;
            if (!File.Exists(fileName))
            {
                return E_FILE_NOT_FOUND;
            }
            filter = new SourceFilter(fileName);
            // Duration is the byte length over 176,400 with no header read, where DirectShow reads
            // it from the stream: 352,800 bytes give 2.0 seconds.
            m_duration = m_stopTime = new FileInfo(fileName).Length / BytesPerSecond;
            return ((IFilterGraph)this).AddFilter(filter, filterName);
        }

        int IGraphBuilder.RenderFile(string file, string playList)
        {
            IBaseFilter source;
            return ((IGraphBuilder)this).AddSourceFilter(file, "source filter", out source);
        }

        int IGraphBuilder.Connect(IPin pinOut, IPin pinIn)
        {
            // Connects nothing and ignores both pins, unlike DirectShow.
            return S_OK;
        }

        int IFilterGraph.ConnectDirect(IPin pinOut, IPin pinIn, object mediaType)
        {
            return S_OK;
        }

        int IGraphBuilder.Abort()
        {
            return S_OK;
        }

        //---------------
        // IMediaControl
        //---------------
        int IMediaControl.Run()
        {
            lock (m_lock)
            {
                if (m_state != FilterState.Running)
                {
                    m_state = FilterState.Running;
                    m_clock.Restart();
                    ArmTimer();
                }
            }
            return S_OK;
        }

        int IMediaControl.Pause()
        {
            Hold(FilterState.Paused);
            Notify(EventCode.Paused);
            return S_OK;
        }

        int IMediaControl.StopWhenReady()
        {
            Hold(FilterState.Stopped);
            return S_OK;
        }

        /// <summary>
        /// Leaves the running state, keeping the position reached.
        /// </summary>
        private void Hold(FilterState state)
        {
            lock (m_lock)
            {
                m_position = Position;
                m_clock.Reset();
                m_state = state;
                m_timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        int IMediaControl.GetState(int msTimeout, out FilterState state)
        {
            state = m_state;
            return S_OK;
        }

        //----------------
        // IMediaPosition
        //----------------
        private double Position
        {
            get { return Math.Min(m_position + m_clock.Elapsed.TotalSeconds, m_duration); }
        }

        private void ArmTimer()
        {
            long due = (long)Math.Ceiling((m_duration - Position) * 1000);
            m_timer.Change(Math.Max(due, 0), Timeout.Infinite);
        }

        int IMediaPosition.get_Duration(out double length)
        {
            length = m_duration;
            return S_OK;
        }

        int IMediaPosition.get_CurrentPosition(out double time)
        {
            lock (m_lock)
            {
                time = Position;
            }
            return S_OK;
        }

        int IMediaPosition.put_CurrentPosition(double time)
        {
            lock (m_lock)
            {
                m_position = Math.Max(0, Math.Min(time, m_duration));
                if (m_state == FilterState.Running)
                {
                    m_clock.Restart();
                    ArmTimer();
                }
            }
            return S_OK;
        }

        int IMediaPosition.get_StopTime(out double time)
        {
            time = m_stopTime;
            return S_OK;
        }

        int IMediaPosition.put_StopTime(double time)
        {
            // Kept but never used here: playback still ends at the duration, where DirectShow
            // stops at the stop time.
            m_stopTime = time;
            return S_OK;
        }

        int IMediaPosition.get_Rate(out double rate)
        {
            rate = m_rate;
            return S_OK;
        }

        int IMediaPosition.put_Rate(double rate)
        {
            // Kept but ignored here: the position always moves at real time, unlike DirectShow.
            m_rate = rate;
            return S_OK;
        }

        int IMediaPosition.CanSeekForward(out OABool canSeek)
        {
            canSeek = OABool.True;
            return S_OK;
        }

        int IMediaPosition.CanSeekBackward(out OABool canSeek)
        {
            canSeek = OABool.True;
            return S_OK;
        }

        /// <summary>
        /// The end of the stream: a file writer gets the source's bytes, then Complete is queued.
        /// </summary>
        private void OnTimer(object state)
        {
            lock (m_lock)
            {
                if (m_state != FilterState.Running)
                {
                    return;
                }
                if (Position < m_duration)
                {
                    ArmTimer();
                    return;
                }
                SourceFilter source = m_filters.Find(f => f is SourceFilter) as SourceFilter;
                FileWriter writer = m_filters.Find(f => f is FileWriter) as FileWriter;
                if (source != null && writer != null)
                {
                    File.Copy(source.FileName, writer.FileName, true);
                }
            }
            Notify(EventCode.Complete);
        }

        //---------------
        // IMediaEventEx
        //---------------
        int IMediaEventEx.SetNotifyWindow(IntPtr hwnd, int message, IntPtr instanceData)
        {
            m_hwnd = hwnd;
            m_message = message;
            m_instanceData = instanceData;
            return S_OK;
        }

        int IMediaEventEx.GetEvent(out EventCode code, out int param1, out int param2, int msTimeout)
        {
            param1 = param2 = 0;
            lock (m_events)
            {
                if (m_events.Count == 0)
                {
                    code = 0;
                    return E_ABORT;
                }
                code = m_events.Dequeue();
                return S_OK;
            }
        }

        int IMediaEventEx.FreeEventParams(EventCode code, int param1, int param2)
        {
            return S_OK;
        }

        /// <summary>
        /// Queues the event and posts the notify message on the window's own thread.
        /// </summary>
        private void Notify(EventCode code)
        {
            lock (m_events)
            {
                m_events.Enqueue(code);
            }
            IntPtr hwnd = m_hwnd;
            Control control = (hwnd != IntPtr.Zero) ? Control.FromHandle(hwnd) : null;
            if (control == null || !control.IsHandleCreated)
            {
                return;
            }
            Message message = Message.Create(hwnd, m_message, IntPtr.Zero, m_instanceData);
            try
            {
                control.BeginInvoke(new MethodInvoker(delegate { s_wndProc.Invoke(control, new object[] { message }); }));
            }
            catch (InvalidOperationException)
            {
                // The window went away in the meantime.
            }
        }

        //-------------
        // IBasicAudio
        //-------------
        int IBasicAudio.get_Volume(out int volume)
        {
            volume = m_volume;
            return S_OK;
        }

        int IBasicAudio.put_Volume(int volume)
        {
            m_volume = volume;
            return S_OK;
        }

        int IBasicAudio.get_Balance(out int balance)
        {
            balance = m_balance;
            return S_OK;
        }

        int IBasicAudio.put_Balance(int balance)
        {
            m_balance = balance;
            return S_OK;
        }
    }
}
