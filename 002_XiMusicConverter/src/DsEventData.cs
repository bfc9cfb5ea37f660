using System;
using DirectShowLib;

namespace XiMusicConverter
{
    // DsEventData takes the responsibility of the EventParam
    // and responsible for freeing the data when it is disposed.
    //
    public class DsEventData : IDisposable
    {
        private IMediaEventEx m_mediaEvent;
        private EventCode m_eventCode;
        private object m_param1;
        private object m_param2;

        /// <summary>
        /// The params are stored as object but must hold boxed ints, because Dispose unboxes them
        /// with (int) casts.
        /// </summary>
        public DsEventData(IMediaEventEx mediaEvent, EventCode eventCode,
            object lParam1, object lParam2)
        {
            m_mediaEvent = mediaEvent;
            m_eventCode = eventCode;
            m_param1 = lParam1;
            m_param2 = lParam2;
        }

        ~DsEventData()
        {
            // The finalizer calls FreeEventParams through the COM interface as well, so a wrapper
            // left undisposed frees its params on the finalizer thread.
            Dispose();
        }

        public EventCode Code
        {
            get { return m_eventCode; }
        }

        public object Param1
        {
            get { return m_param1; }
        }

        public object Param2
        {
            get { return m_param2; }
        }

        // Frees unmanaged resources
        public void Dispose()
        {
            // Do not finalize a second time
            GC.SuppressFinalize(this);

            // Free the event parameters through the media event interface
            if (m_mediaEvent != null)
            {
                m_mediaEvent.FreeEventParams(m_eventCode, (int)m_param1, (int)m_param2);
                // The interface is cleared after freeing, so a second Dispose does not free the
                // params twice.
                m_mediaEvent = null;
            }

            m_param2 = null;
            m_param1 = null;
        }

        public override string ToString()
        {
            // After Dispose the fields are null and this throws, so call it only on a wrapper that
            // has not been disposed.
            return string.Format("{0} {1}({2}, {3})", m_mediaEvent.ToString(), m_eventCode.ToString(),
                m_param1.ToString(), m_param2.ToString());
        }
    }
}
