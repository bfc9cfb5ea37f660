/*
 * Builds a playback graph for one file by letting the graph builder render it. On top of the
 * inherited run, position and event wrappers, it exposes balance and volume. The audio interface
 * is obtained only after rendering succeeds; if either step fails, the graph is disposed and the
 * exception rethrown.
 */
using System.Windows.Forms;
using DirectShowLib;

namespace XiMusicConverter
{
    /// <summary>
    /// 音楽ファイル再生用のフィルタグラフ
    /// </summary>
    public class MusicPlayer : FilterGraphImpl
    {
        // オーディオ・コントロールインターフェイス
        private IBasicAudio m_basicAudio;

        // 入力ファイル名
        private string m_inputFilename;

        /// <summary>
        /// 指定したファイルから再生するフィルタグラフを生成する
        /// </summary>
        /// <param name="filename"></param>
        public MusicPlayer(string filename)
        {
            // RenderFile adds and connects every filter needed to play the file. The cast that
            // follows queries the graph for IBasicAudio and throws if it is unavailable.
            try
            {
                // ファイルをフィルターグラフに接続
                int hr = this.m_graphBuilder.RenderFile(filename, null);
                DsError.ThrowExceptionForHR(hr);

                // オーディオ制御コントロールを取得
                this.m_basicAudio = (IBasicAudio)this;
            }
            catch
            {
                this.Dispose();
                throw;
            }

            // 入力ファイル名
            this.m_inputFilename = filename;
        }

        /// <summary>
        /// 入力ファイル名
        /// </summary>
        public string InputFilename
        {
            get { return this.m_inputFilename; }
        }

        ///<summary>
        /// 左右音量差( -10000 <= n <= 10000 )
        /// </summary>
        public int Balance
        {
            get
            {
                int hr, balance;
                hr = this.m_basicAudio.get_Balance(out balance);
                DsError.ThrowExceptionForHR(hr);
                return balance;
            }
            set
            {
                int hr = this.m_basicAudio.put_Balance(value);
                DsError.ThrowExceptionForHR(hr);
            }
        }

        /// <summary>
        /// 音量
        /// </summary>
        public double Volume
        {
            get
            {
                int hr, volume;
                hr = this.m_basicAudio.get_Volume(out volume);
                DsError.ThrowExceptionForHR(hr);
                // The stored value is in hundredths of a decibel, so scaling by 0.01 gives
                // decibels; for example, -2500 becomes -25.0.
                return volume * 0.01;
            }
            // The int cast truncates toward zero, so -12.345 is sent as -1234, not -1235.
            set
            {
                // The setter undoes the getter's scaling: writing -100.0 sends -10000.
                int hr = this.m_basicAudio.put_Volume((int)(value * 100));
                DsError.ThrowExceptionForHR(hr);
            }
        }
    }
}
