/*
 * Builds a DirectShow graph that reads an input file, optionally passes the audio through an
 * encoder filter chosen by EncodeType, multiplexes it and writes the result to an output file. The
 * constructor does everything in order: it registers the graph, adds the source, then picks and
 * adds the encoder. Next it creates the multiplexer by class ID, creates a file writer, gives it
 * the output name, adds it and wires the pins. Running the graph is left to the inherited control
 * and event members. If any step fails, the graph is aborted and disposed before the exception is
 * rethrown.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using DirectShowLib;

namespace XiMusicConverter
{
    /// <summary>
    /// 音楽エンコードを行うフィルターグラフ
    /// </summary>
    public class MusicEncoder : FilterGraphImpl
    {
        /// <summary>
        /// エンコードの種類を表す
        /// </summary>
        public enum EncodeType
        {
            /// <summary>
            /// NONE and PCM both make GetEncodeFilter return null, so the source connects straight
            /// to the multiplexer; only ADPCM and ATRAC3 insert an encoder filter.
            /// </summary>
            NONE = 0,       // フィルター無し
            PCM = 1,        // PCMエンコーダ
            ADPCM = 2,      // ADPCMエンコーダ
            ATRAC3 = 3,     // ATRAC3エンコーダ
        };

        /// <summary>
        /// 使用するエンコーダの種類
        /// </summary>
        private EncodeType m_encode_type;

        /// <summary>
        /// 入力ファイル名
        /// </summary>
        private string m_inputFilename;

        /// <summary>
        /// 出力先ファイル名
        /// </summary>
        private string m_outputFilename;

        /// <summary>
        /// 入力ファイルと出力ファイルを指定してフィルターグラフを生成
        /// </summary>
        /// <param name="input_filename"></param>
        /// <param name="output_filename"></param>
        /// <param name="encode_type"></param>
        public MusicEncoder(string input_filename, string output_filename, EncodeType encode_type)
        {
            IBaseFilter input_filter = null;    // 入力フィルター
            IBaseFilter encode_filter = null;   // エンコードフィルター
            IBaseFilter mux_filter = null;      // マルチプレクサフィルター
            IBaseFilter output_filter = null;   // 書出しフィルター

            try
            {
                this.UseRot = true;

                // 入力フィルターをグラフに追加
                int hr = this.m_graphBuilder.AddSourceFilter(input_filename, "source filter", out input_filter);
                DsError.ThrowExceptionForHR(hr);

                // エンコードフィルターを取得
                encode_filter = this.GetEncodeFilter(encode_type);
                // A null filter means there is no encoder stage: nothing is added here, and the
                // else branch below connects source to multiplexer.
                if (encode_filter != null)
                {
                    // エンコードフィルターをグラフに追加
                    hr = this.m_graphBuilder.AddFilter(encode_filter, "encoder filter");
                    DsError.ThrowExceptionForHR(hr);
                }

                // マルチプレクサフィルターを作成
                Guid guid_mux = new Guid("798CF473-F494-47df-BCC5-14E3EF7D6BA5");   // マルチプレクサのCLSID
                // The multiplexer is built from the class ID above; CreateInstance throws if that
                // class is not registered on the machine, which lands in the catch below.
                mux_filter = (IBaseFilter)(Activator.CreateInstance(Type.GetTypeFromCLSID(guid_mux)));
                hr = this.m_graphBuilder.AddFilter(mux_filter, "mux filter");
                DsError.ThrowExceptionForHR(hr);

                // 書出し用フィルターを作成
                FileWriter writer = new FileWriter();
                output_filter = (IBaseFilter)writer;

                IFileSinkFilter sink = (IFileSinkFilter)writer;

                // 出力先ファイル名を設定
                hr = sink.SetFileName(output_filename, null);
                DsError.ThrowExceptionForHR(hr);

                // 書出し用フィルターをグラフに追加
                hr = this.m_graphBuilder.AddFilter(output_filter, "file writer");
                DsError.ThrowExceptionForHR(hr);

                // フィルターの接続
                if (encode_filter != null)
                {
                    // 入力→エンコーダ
                    IPin input_pass__encoder_pass = DsFindPin.ByDirection(input_filter, PinDirection.Output, 0);
                    // Each link takes the first output pin of the upstream filter and the first
                    // input pin of the downstream one. Connect may insert intermediate filters,
                    // such as a decoder, between source and encoder. ConnectDirect joins two pins
                    // with nothing in between, and its null media type lets the pins agree on a
                    // format themselves.
                    IPin encoder_pass__input_pass = DsFindPin.ByDirection(encode_filter, PinDirection.Input, 0);
                    hr = this.m_graphBuilder.Connect(input_pass__encoder_pass, encoder_pass__input_pass);
                    DsError.ThrowExceptionForHR(hr);

                    // エンコーダ→マルチプレクサ
                    IPin encoder_pass__mux_pass = DsFindPin.ByDirection(encode_filter, PinDirection.Output, 0);
                    IPin mux_pass__encoder_pass = DsFindPin.ByDirection(mux_filter, PinDirection.Input, 0);
                    hr = this.m_graphBuilder.ConnectDirect(encoder_pass__mux_pass, mux_pass__encoder_pass, null);
                    DsError.ThrowExceptionForHR(hr);
                }
                else
                {
                    // 入力→マルチプレクサ
                    IPin input_pass__mux_pass = DsFindPin.ByDirection(input_filter, PinDirection.Output, 0);
                    IPin mux_pass__input_pass = DsFindPin.ByDirection(mux_filter, PinDirection.Input, 0);
                    // Intelligent connect is used here too, so any filters needed between the
                    // source output and the multiplexer input are added automatically.
                    hr = this.m_graphBuilder.Connect(input_pass__mux_pass, mux_pass__input_pass);
                    DsError.ThrowExceptionForHR(hr);
                }

                // マルチプレクサ→書出し
                IPin mux_pass__output_pass = DsFindPin.ByDirection(mux_filter, PinDirection.Output, 0);
                IPin output_pass__mux_pass = DsFindPin.ByDirection(output_filter, PinDirection.Input, 0);
                // The multiplexer is linked directly to the writer whichever branch ran above.
                hr = this.m_graphBuilder.ConnectDirect(mux_pass__output_pass, output_pass__mux_pass, null);
                DsError.ThrowExceptionForHR(hr);
            }
            catch
            {
                // Abort runs before Dispose so any build in progress is cancelled before the
                // interfaces are cleared and the COM object is released. The original exception
                // then reaches the caller.
                this.m_graphBuilder.Abort();
                this.Dispose();

                throw;
            }

            // メンバ変数を初期化
            this.m_encode_type = encode_type;       // エンコードの種類
            // These are assigned only after every connection succeeded; because a failure
            // rethrows, the caller never receives an encoder with unset names.
            this.m_inputFilename = input_filename;  // 入力ファイル名
            this.m_outputFilename = output_filename;    // 出力ファイル名
        }

        /// <summary>
        /// 入力ファイル名
        /// </summary>
        public string InputFilename
        {
            get { return this.m_inputFilename; }
        }

        /// <summary>
        /// 出力先ファイル名
        /// </summary>
        public string OutputFilename
        {
            get { return this.m_outputFilename; }
        }

        /// <summary>
        /// エンコーダのフィルターを取得
        /// </summary>
        /// <param name="encode_type"></param>
        private IBaseFilter GetEncodeFilter(EncodeType encode_type)
        {
            // Returns null for PCM and for any value without a case, including NONE. ADPCM creates
            // its filter from a fixed class ID, and ATRAC3 searches the installed audio
            // compressors.
            IBaseFilter decode_filter = null;   // デコードフィルターを保持する変数

            switch (encode_type)
            {
                case EncodeType.ADPCM:
                    // ADPCM符号化デコーダ
                    Guid CLSID_GMS_Wav2Pcm_Dec = new Guid("2202368D-F2ED-480d-B792-1B738F451DF8");
                    decode_filter = (IBaseFilter)Activator.CreateInstance(Type.GetTypeFromCLSID(CLSID_GMS_Wav2Pcm_Dec));
                    break;

                case EncodeType.PCM:
                    decode_filter = null;
                    break;

                case EncodeType.ATRAC3:
                    // フィルターカテゴリを列挙
                    DsDevice[] audio_compressors = DsDevice.GetDevicesOfCat(FilterCategory.AudioCompressorCategory);

                    // ATRAC3用のフィルターが存在しているか
                    try
                    {
                        // Only the first device whose trimmed name matches is bound through its
                        // moniker to an IBaseFilter; the break ends the search there, and the
                        // finally block then disposes every enumerated device.
                        foreach (DsDevice device in audio_compressors)
                        {
                            // フィルター名がATRAC3であれば
                            if (device.Name.Trim() == "ATRAC3")
                            {
                                // デコードフィルターを作成
                                Guid guid_IBaseFilter = typeof(IBaseFilter).GUID;
                                object new_filter = null;
                                device.Mon.BindToObject(null, null, ref guid_IBaseFilter, out new_filter);
                                decode_filter = (IBaseFilter)new_filter;

                                break;
                            }
                        }
                    }
                    finally
                    {
                        // 列挙用に確保したメモリを解放
                        foreach (DsDevice device in audio_compressors)
                            device.Dispose();
                    }

                    // フィルターを生成できた？
                    if (decode_filter == null)
                    {
                        // デバイスが見つからない場合は例外
                        int hr_found_filter = unchecked(((int)0x80040154));
                        // Reaching here means no audio compressor matched, or binding produced
                        // null. The error HRESULT thrown here sends the constructor into its
                        // catch, which aborts and disposes the graph.
                        DsError.ThrowExceptionForHR(hr_found_filter);
                    }

                    break;
            }

            return decode_filter;
        }
    }
}
