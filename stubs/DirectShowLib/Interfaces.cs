// Stand-in for DirectShow (DirectShowLib), Windows' media framework, which is not available here.
// The interfaces, enums and helpers that the music converter calls, and nothing more.
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DirectShowLib
{
    public enum EventCode { Complete = 0x01, Paused = 0x0E }

    public enum FilterState { Stopped = 0, Paused = 1, Running = 2 }

    public enum OABool { False = 0, True = -1 }

    public enum PinDirection { Input = 0, Output = 1 }

    public interface IBaseFilter { }

    public interface IPin { }

    public interface IFilterGraph
    {
        int AddFilter(IBaseFilter filter, string name);
        int ConnectDirect(IPin pinOut, IPin pinIn, object mediaType);
    }

    public interface IGraphBuilder : IFilterGraph
    {
        int Connect(IPin pinOut, IPin pinIn);
        int RenderFile(string file, string playList);
        int AddSourceFilter(string fileName, string filterName, out IBaseFilter filter);
        int Abort();
    }

    public interface IMediaControl
    {
        int Run();
        int Pause();
        int StopWhenReady();
        int GetState(int msTimeout, out FilterState state);
    }

    public interface IMediaPosition
    {
        int get_Duration(out double length);
        int get_CurrentPosition(out double time);
        int put_CurrentPosition(double time);
        int get_StopTime(out double time);
        int put_StopTime(double time);
        int get_Rate(out double rate);
        int put_Rate(double rate);
        int CanSeekForward(out OABool canSeek);
        int CanSeekBackward(out OABool canSeek);
    }

    public interface IMediaEventEx
    {
        int GetEvent(out EventCode code, out int param1, out int param2, int msTimeout);
        int FreeEventParams(EventCode code, int param1, int param2);
        int SetNotifyWindow(IntPtr hwnd, int message, IntPtr instanceData);
    }

    public interface IBasicAudio
    {
        int get_Volume(out int volume);
        int put_Volume(int volume);
        int get_Balance(out int balance);
        int put_Balance(int balance);
    }

    public interface IFileSinkFilter
    {
        int SetFileName(string fileName, object mediaType);
    }

    /// <summary>
    /// A source filter on one file, as AddSourceFilter adds it.
    /// </summary>
    internal class SourceFilter : IBaseFilter
    {
        public readonly string FileName;

        public SourceFilter(string fileName)
        {
            FileName = fileName;
        }
    }

    /// <summary>
    /// Writes what reaches it to the file that SetFileName names.
    /// </summary>
    public class FileWriter : IBaseFilter, IFileSinkFilter
    {
        internal string FileName;

        public int SetFileName(string fileName, object mediaType)
        {
            FileName = fileName;
            return 0;
        }
    }

    /// <summary>
    /// A pin; the graph streams from its source filter to its file writer whatever is connected.
    /// </summary>
    internal class Pin : IPin
    {
    }

    public static class DsFindPin
    {
        public static IPin ByDirection(IBaseFilter filter, PinDirection direction, int index)
        {
            return new Pin();
        }
    }

    public static class FilterCategory
    {
        public static readonly Guid AudioCompressorCategory = new Guid("33D9A761-90C8-11D0-BD43-00A0C911CE86");
    }

    /// <summary>
    /// A filter installed in a category. No DirectShow filter is installed here, so no category
    /// lists any device.
    /// </summary>
    public class DsDevice : IDisposable
    {
        private IMoniker m_mon;
        private string m_name;

        public DsDevice(IMoniker mon, string name)
        {
            m_mon = mon;
            m_name = name;
        }

        public IMoniker Mon { get { return m_mon; } }

        public string Name { get { return m_name; } }

        public static DsDevice[] GetDevicesOfCat(Guid category)
        {
            return new DsDevice[0];
        }

        public void Dispose()
        {
            m_mon = null;
        }
    }

    /// <summary>
    /// An entry in the running object table, for a graph viewer; there is none here.
    /// </summary>
    public class DsROTEntry : IDisposable
    {
        public DsROTEntry(IFilterGraph graph)
        {
        }

        public void Dispose()
        {
        }
    }

    public static class DsError
    {
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0)
            {
                throw new COMException(String.Format("DirectShow error 0x{0:X8}", hr), hr);
            }
        }
    }
}
