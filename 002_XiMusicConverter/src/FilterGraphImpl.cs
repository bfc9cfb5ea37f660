/*
 * Wraps a DirectShow filter graph so callers can build, run, position and receive events from it
 * through plain methods and properties that turn failing HRESULTs into exceptions. The constructor
 * casts the graph object itself to four interfaces and keeps them in protected fields. Subclasses
 * use those fields to add and connect filters, and every wrapper method below goes through one of
 * them. Dispose clears the fields, removes any running object table entry and releases the COM
 * object, so no member may be used afterwards. Events read by WaitEvent come back as DsEventData
 * objects, which the caller disposes to free their parameters.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using DirectShowLib;

// ----------------------------------------------------------------
// FilterGraphUtilLib.cs
//
// The FilterGraphImpl class is a subclass of FilterGraph
// and wraps methods in the IGraphBuilder, IMediaControl,
// IMediaPosition, and IMediaEvent interfaces. The class 
// also provides properties to get and set the stream time 
// on the MediaPosition interface.
// ----------------------------------------------------------------

namespace XiMusicConverter
{
    // FilterGraphImpl class derived from FilterGraph ,
    // to wrap the IMediaControl, IMediaPosition, IMediaEvent, IGraphBuilder interfaces
    // the class also provides IMediaPosition properties.
    //
    public class FilterGraphImpl : FilterGraph, IDisposable
    {
        protected IGraphBuilder m_graphBuilder;
        protected IMediaPosition m_mediaPosition;
        protected IMediaControl m_mediaControl;
        protected IMediaEventEx m_mediaEvent;

        // optional running object table (for debugging)
        protected DsROTEntry m_rot = null;

        /// <summary>
        /// Each cast queries the COM object created by the base class for one interface. If any
        /// interface is unsupported, the cast throws, all four fields are cleared and the exception
        /// propagates, so no half-initialised wrapper is ever returned.
        /// </summary>
        public FilterGraphImpl()
        {
            try
            {
                // do the QI on the filter graph allready created
                m_graphBuilder = (IGraphBuilder)this;
                m_mediaControl = (IMediaControl)this;
                m_mediaPosition = (IMediaPosition)this;
                m_mediaEvent = (IMediaEventEx)this;
            }
            catch
            {
                m_graphBuilder = null;
                m_mediaControl = null;
                m_mediaPosition = null;
                m_mediaEvent = null;

                throw;
            }
        }

        ~FilterGraphImpl()
        {
            Dispose();
        }

        public void Dispose()
        {
            // do not finalize twice
            GC.SuppressFinalize(this);

            m_mediaControl = null;
            m_mediaPosition = null;
            m_graphBuilder = null;
            m_mediaEvent = null;

            // The running object table entry is removed before the graph's COM object is released,
            // so the registration is gone before the graph itself is let go.
            if (m_rot != null)
            {
                m_rot.Dispose();
                m_rot = null;
            }

            // This releases the runtime callable wrapper for the whole graph, and with it every
            // interface cast from it, when the graph is a COM object.
            if (Marshal.IsComObject(this)) Marshal.ReleaseComObject(this);
        }

        //---------------------
        // Graph create-destroy
        //---------------------
        public bool UseRot
        {
            get { return m_rot != null; }
            // Setting true registers the graph only once, and a repeated true is ignored. Setting
            // false disposes and drops the entry, and false while unregistered does nothing.
            set
            {
                if (value)
                {
                    if (m_rot == null)
                        m_rot = new DsROTEntry((IFilterGraph)this);
                }
                else
                {
                    if (m_rot != null)
                    {
                        m_rot.Dispose();
                        m_rot = null;
                    }
                }
            }
        }

        //-----------------
        // IMediaEventEx 
        //-----------------
        public void SetNotifyWindow(IntPtr hwnd, int message)
        {
            // The last argument is the instance data sent back with each notification; zero means
            // the window receives no extra value.
            int hr = m_mediaEvent.SetNotifyWindow(hwnd, message, IntPtr.Zero );
            DsError.ThrowExceptionForHR(hr);
        }

        public void ClearNotifyWindow()
        {
            // A zero window handle stops event notifications from being posted to any window.
            int hr = m_mediaEvent.SetNotifyWindow( IntPtr.Zero, 0, IntPtr.Zero );
            DsError.ThrowExceptionForHR(hr);
        }

        /// <summary>
        /// Returns null whenever GetEvent gives any nonzero result, which covers a timeout as well
        /// as an error. On success the returned object owns both event parameters, and the caller
        /// must Dispose it so FreeEventParams runs for them exactly once.
        /// </summary>
        public DsEventData WaitEvent(int msTimeout)
        {
            int hr, lParam1, lParam2;
            EventCode eventCode;

            hr = m_mediaEvent.GetEvent(out eventCode,
                out lParam1, out lParam2,
                msTimeout); // can be -1 for infinity, but you risk to freeze the thread

            if (hr != 0)
                return null; // timeout

            try
            {
                // DsEventData will wrap lParam1, lParam2 and the call
                // to free those params.
                DsEventData eventData = new DsEventData(m_mediaEvent,
                    eventCode, lParam1, lParam2);

                return eventData;
            }
            catch
            {
                // Free if wrapper failed, otherwise free
                // in wrapper disposal
                m_mediaEvent.FreeEventParams(eventCode, lParam1, lParam2);
                return null;
            }
        }

        //----------------
        // IMediaControl 
        //----------------
        public void Abort()
        {
            // Abort is sent to the graph builder, not the media control, so it cancels a
            // graph-building operation rather than stopping playback.
            int hr = m_graphBuilder.Abort();
            DsError.ThrowExceptionForHR(hr);
        }

        public void Pause()
        {
            int hr = m_mediaControl.Pause();
            DsError.ThrowExceptionForHR(hr);
        }

        public void Play()
        {
            int hr = m_mediaControl.Run();
            DsError.ThrowExceptionForHR(hr);
        }

        public void Stop()
        {
            // StopWhenReady first pauses the graph so filters can cue data, then stops it, rather
            // than stopping at once.
            int hr = m_mediaControl.StopWhenReady();
            DsError.ThrowExceptionForHR(hr);
        }

        public FilterState State
        {
            get
            {
                FilterState retval;
                // A timeout of 0 returns immediately. While the graph is still changing state the
                // call yields a non-error code, which ThrowExceptionForHR does not throw on.
                int hr = m_mediaControl.GetState(0, out retval);
                DsError.ThrowExceptionForHR(hr);

                return retval;
            }
        }

        //-----------------
        // IMediaPosition 
        //-----------------
        public void Seek(double time)
        {
            // If the stream cannot seek in both directions, the request is silently ignored rather
            // than raising an error.
            if (CanSeekBackward && CanSeekForward)
                CurrentTime = time;
        }

        public double DurationTime
        {
            get
            {
                double duration;

                // get_Duration returns the current stream duration
                int hr = m_mediaPosition.get_Duration(out duration);
                // A graph without positioning support reports E_NOINTERFACE. That case reads as a
                // duration of 0 seconds instead of throwing, while any other failure still throws.
                if (hr == unchecked((int)0x80004002)) // E_NOINTERFACE
                {
                    duration = 0;
                    hr = 0;
                }
                DsError.ThrowExceptionForHR(hr);

                return duration;
            }
        }

        public double CurrentTime
        {
            get
            {
                double time;
                int hr = m_mediaPosition.get_CurrentPosition(out time);
                // Same fallback as DurationTime: no positioning support reads as position 0. The
                // setter below has no such fallback and throws.
                if (hr == unchecked((int)0x80004002)) // E_NOINTERFACE
                {
                    time = 0;
                    hr = 0;
                }
                DsError.ThrowExceptionForHR(hr);
                return time;
            }

            set
            {
                int hr = m_mediaPosition.put_CurrentPosition(value);
                DsError.ThrowExceptionForHR(hr);
            }
        }

        public double StopTime
        {
            get
            {
                double stopTime;
                int hr = m_mediaPosition.get_StopTime(out stopTime);
                // A missing interface reads as a stop time of 0; other failures, and every failure
                // in the setter, throw.
                if (hr == unchecked((int)0x80004002)) // E_NOINTERFACE
                {
                    stopTime = 0;
                    hr = 0;
                }
                DsError.ThrowExceptionForHR(hr);
                return stopTime;
            }

            set
            {
                int hr = m_mediaPosition.put_StopTime(value);
                DsError.ThrowExceptionForHR(hr);
            }
        }

        public bool CanSeekForward
        {
            get
            {
                OABool retVal;
                int hr = m_mediaPosition.CanSeekForward(out retVal);
                DsError.ThrowExceptionForHR(hr);

                // Only OABool.True maps to true, so any other returned value yields false.
                return (retVal == OABool.True);
            }
        }

        public bool CanSeekBackward
        {
            get
            {
                OABool retVal;
                int hr = m_mediaPosition.CanSeekBackward(out retVal);
                DsError.ThrowExceptionForHR(hr);

                return (retVal == OABool.True);
            }
        }

        public double Rate
        {
            get
            {
                double rate;
                // Unlike the time getters, Rate has no E_NOINTERFACE fallback, so every failure
                // throws.
                int hr = m_mediaPosition.get_Rate(out rate);
                DsError.ThrowExceptionForHR(hr);
                return rate;
            }
            set
            {
                int hr = m_mediaPosition.put_Rate(value);
                DsError.ThrowExceptionForHR(hr);
            }
        }
    }
}
