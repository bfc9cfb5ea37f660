/*
 * Lists background-music entries in a grid, plays one and encodes a chosen audio file into a .bgw
 * file tagged with that entry's id. The constructor fills bgmTable from an XML file and from
 * FF11ToolKit's Bgm files. Playback and encoding each run in one disposable object (m_player,
 * m_encoder) that is null while idle. Both objects post window messages that WndProc turns into
 * OnPlayerEvent and OnEncoderEvent calls. A 250 ms timer polls the two objects for the progress
 * and status labels, so every Start or Stop path must leave these fields either valid or null.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FF11;

using DirectShowLib;

namespace XiMusicConverter 
{
    /// <summary>
    /// メインフォーム
    /// </summary>
    public partial class mainForm : Form 
    {
        /// <summary>
        /// Message ids both objects post to this window; with WM_APP at 0x8000 they are 0x8100 and
        /// 0x8101, and WndProc tells the two sources apart by them.
        /// </summary>
        public readonly int WM_MUSIC_PLAYER_MESSAGE = WM_APP + 0x100;
        public readonly int WM_MUSIC_ENCODER_MESSAGE = WM_APP + 0x101;
        private FF11ToolKit m_installKit;
        /// <summary>
        /// Null whenever nothing is loaded; MusicStop is the only place that disposes it and clears
        /// it.
        /// </summary>
        private MusicPlayer m_player;
        private MusicEncoder m_encoder;
        /// <summary>
        /// The id of the row selected when the encode started, written into the output file once
        /// the encode completes.
        /// </summary>
        private int m_encodingId;
        /// <summary>
        /// The row whose title the timer shows; it is cleared together with the player.
        /// </summary>
        private DataRow m_playingRow;

        /// <summary>
        /// 初期化
        /// </summary>
        public mainForm() 
        {
            InitializeComponent();
            // タイマー処理を開始
            mediaTimer.Enabled = true;
            try 
            {
                // FF11のBGMリストを読み込む
                m_installKit = new FF11ToolKit();
                LoadMusicList("./ff11music.xml");
            }
            catch (Exception ee) 
            {
                // Any load failure is shown in full, stack trace included, and leaves the window
                // open with an empty list.
                errorStatusLabel.Text = ee.ToString();
            }
        }

        public void LoadMusicList(String input_filename)
        {
            try
            {
                // Rows from the XML come first; the primary key on id lets the loop below find
                // them.
                bgmTable.ReadXml(input_filename);

                // Checks every Bgm index from 0 through 998 and adds or updates a row only where
                // the file exists on disk.
                for (int ii = 0; ii < 999; ii++)
                {
                    FF11.FileSerializer ff11Bgm = m_installKit.Files.Bgm[ii];
                    if (ff11Bgm.Information.Exists)
                    {
                        string musicFilename = ff11Bgm.Information.FullName;
                        string title = Path.GetFileNameWithoutExtension(musicFilename);
                        // Find looks up the primary key, so ii matches the integer id column.
                        DataRow dataRow = bgmTable.Rows.Find(ii);
                        if (dataRow == null)
                        {
                            // An index with a file but no XML row gets a row with kind "new" and
                            // the file name, minus its extension, as title.
                            dataRow = bgmTable.NewRow();
                            dataRow[idColumn] = ii;
                            dataRow[titleColumn] = title;
                            dataRow[kindColumn] = "new";
                            dataRow[filenameColumn] = musicFilename;
                            bgmTable.Rows.Add(dataRow);
                        }
                        else
                        {
                            // A known row keeps its XML title and kind; only the path is filled
                            // in.
                            dataRow[filenameColumn] = musicFilename;
                        }
                    }
                }
            }
            catch
            {
                // On any failure the table is emptied, so it never shows a partial list, and the
                // exception is rethrown to the constructor.
                bgmTable.Clear();
                throw;
            }
        }

        private void ShowError(Exception ee)
        {
            errorStatusLabel.Text = ee.Message;
        }

        /// <summary>
        /// 選択セルの音楽を再生
        /// </summary>
        public void MusicStart()
        {
            // With MultiSelect off, at most one row is selected; no selection means nothing to
            // play.
            if (dataGridView.SelectedRows.Count == 0)
            {
                return;
            }
            DataGridViewRow dataGridViewRow = dataGridView.SelectedRows[0];
            DataRowView dataRow = (DataRowView)dataGridViewRow.DataBoundItem;
            String filename = (String)dataRow.Row[filenameColumn];
            MusicStart(filename);
            // Set after MusicStart(filename), because that call runs MusicStop, which clears
            // m_playingRow.
            m_playingRow = dataRow.Row;
        }

        /// <summary>
        /// 指定した名前の音楽を再生
        /// </summary>
        /// <param name="filename">音楽ファイルの名前。</param>
        public void MusicStart(String filename)
        {
            errorStatusLabel.Text = String.Empty;
            // Frees any current player first, so only one player exists at a time.
            MusicStop();
            try
            {
                m_player = new MusicPlayer(filename);
                m_player.SetNotifyWindow(Handle, WM_MUSIC_PLAYER_MESSAGE);
                // Duration in whole seconds becomes the progress bar's maximum; the timer feeds it
                // CurrentTime in the same unit.
                int durationTime = (int)m_player.DurationTime;
                musicProgressBar.Minimum = 0;
                musicProgressBar.Maximum = durationTime;
                m_player.Play();
            }
            catch (COMException ee)
            {
                errorStatusLabel.Text = String.Format("{0} ({1})", "このファイルは再生できません。", ee.Message);
                // Disposes a player that was built before the failure and leaves m_player null.
                MusicStop();
            }
        }

        /// <summary>
        /// 音楽を再生
        /// </summary>
        public void MusicPlay()
        {
            if (m_player != null)
            {
                m_player.Play();
            }
            else
            {
                // With no player, Play starts the selected row instead of resuming.
                MusicStart();
            }
        }

        /// <summary>
        /// 音楽を一時停止
        /// </summary>
        public void MusicPause()
        {
            if (m_player != null)
            {
                m_player.Pause();
            }
        }

        /// <summary>
        /// 音楽を停止
        /// </summary>
        public void MusicStop()
        {
            // The finally block disposes and nulls the player even when Stop throws.
            try
            {
                if (m_player != null)
                {
                    m_player.Stop();
                }
            }
            finally
            {
                if (m_player != null)
                {
                    m_playingRow = null;
                    m_player.Dispose();
                    m_player = null;
                }
            }
        }

        /// <summary>
        /// ファイルのエンコードを開始
        /// </summary>
        public void EncodeStart(String input_filename, String output_filename, MusicEncoder.EncodeType encode_type, int id)
        {
            errorStatusLabel.Text = String.Empty;
            // Any running encode is stopped and disposed before a new one starts.
            EncodeStop();
            DataRowView dataRow = (DataRowView)dataGridView.SelectedRows[0].DataBoundItem;
            // The id written later comes from the row selected at this moment.
            m_encodingId = (int)dataRow.Row[idColumn];
            try
            {
                // Removes any existing output first; File.Delete does not throw when the file is
                // absent.
                File.Delete(output_filename);
                m_encoder = new MusicEncoder(input_filename, output_filename, encode_type);
                m_encoder.UseRot = true;
                // Completion and pause events arrive as WM_MUSIC_ENCODER_MESSAGE through WndProc.
                m_encoder.SetNotifyWindow(Handle, WM_MUSIC_ENCODER_MESSAGE);
                m_encoder.Play();
            }
            catch (COMException ee)
            {
                errorStatusLabel.Text = String.Format("{0} ({1})", "このファイルはエンコードできません。", ee.Message);
                EncodeStop();
            }
        }

        /// <summary>
        /// エンコードで必要なファイルを選択してからエンコード開始
        /// </summary>
        /// <param name="encode_type">エンコードの方法。</param>
        public void EncodeStart(MusicEncoder.EncodeType encode_type)
        {
            if (dataGridView.SelectedRows.Count == 0)
            {
                return;
            }
            DataRowView dataRow = (DataRowView)dataGridView.SelectedRows[0].DataBoundItem;
            int id = (int)dataRow.Row[idColumn];
            if (encodeOpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                encodeSaveFileDialog.InitialDirectory = "";
                // Suggests a name built from the row id and the input name: id 12 with "song.mp3"
                // gives "(12) song.bgw".
                encodeSaveFileDialog.FileName = String.Format( "({0}) {1}.bgw", id, Path.GetFileNameWithoutExtension(encodeOpenFileDialog.FileName) );
                if (encodeSaveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Encoding starts only if both dialogs return OK.
                    EncodeStart(encodeOpenFileDialog.FileName, encodeSaveFileDialog.FileName, encode_type, id);
                }
            }
        }
        /// <summary>
        /// ファイルのエンコードを停止
        /// </summary>
        public void EncodeStop()
        {
            try
            {
                if (m_encoder != null)
                {
                    m_encoder.Stop();
                }
            }
            finally
            {
                if (m_encoder != null)
                {
                    m_encoder.Dispose();
                    m_encoder = null;
                }
            }
        }

        private const int WM_APP = 0x8000;

        /// <summary>
        /// ウィンドウメッセージを処理
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Drains all queued events with a zero timeout until WaitEvent returns null; the loop
            // re-checks the field because a handler may stop and null the object.
            if (m.Msg == WM_MUSIC_PLAYER_MESSAGE)
            {
                while (m_player != null)
                {
                    using (DsEventData eventData = m_player.WaitEvent( 0 ))
                    {
                        if (eventData == null)
                        {
                            break;
                        }
                        OnPlayerEvent(eventData);
                    }
                }
            }
            if (m.Msg == WM_MUSIC_ENCODER_MESSAGE)
            {
                while (m_encoder != null)
                {
                    using (DsEventData eventData = m_encoder.WaitEvent( 0 ))
                    {
                        if (eventData == null)
                        {
                            break;
                        }
                        OnEncoderEvent(eventData);
                    }
                }
                // Encoder messages end here, while player messages still go on to base.WndProc.
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// プレイヤー再生時のイベントを処理
        /// </summary>
        protected void OnPlayerEvent(DsEventData eventData)
        {
            switch (eventData.Code)
            {
                case EventCode.Complete:
                    // Tracks of one second or longer loop by seeking back to the start; shorter
                    // ones are stopped and a message is shown.
                    if (m_player.DurationTime >= 1.0)
                    {
                        m_player.Seek( 0.0 );
                    }
                    else
                    {
                        // The event data is disposed before MusicStop disposes the player that
                        // produced it.
                        eventData.Dispose();
                        MusicStop();
                        musicStatusLabel.Text = "1秒以下のファイルは繰り返し再生されません";
                    }
                    break;
                case EventCode.Paused:
                    musicStatusLabel.Text = "停止中";
                    break;
            }
        }

        /// <summary>
        /// エンコード中のイベントを処理
        /// ストリームの終わりに到達したら、ファイルに保存
        /// </summary>
        protected void OnEncoderEvent(DsEventData eventData)
        {
            switch (eventData.Code)
            {
                case EventCode.Complete:
                    eventData.Dispose();
                    // The path is read before EncodeStop disposes the encoder, and the file is
                    // opened only after the encoder has let go of it.
                    String filename = m_encoder.OutputFilename;
                    EncodeStop();
                    try
                    {
                        BinaryWriter file = new BinaryWriter( File.OpenWrite(filename) );
                        using (file)
                        {
                            // Overwrites four bytes at offset 0x14 with m_encodingId as a
                            // little-endian 32-bit unsigned value; the rest of the file is left as
                            // written.
                            file.Seek(0x14, SeekOrigin.Begin);
                            file.Write( (uint) m_encodingId );
                            file.Flush();
                        }
                        encodeStatusLabel.Text = "エンコード完了";
                    }
                    catch
                    {
                        // Any failure to open or write the file lands here; the encoded file stays
                        // on disk without the id.
                        encodeStatusLabel.Text = "音楽ID書き込みエラー";
                    }
                    break;
                case EventCode.Paused:
                    encodeStatusLabel.Text = "エンコード停止中";
                    break;
            }
        }

        private void dataGridView_RowHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            MusicStart();
        }

        private void dataGridView_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            MusicStart();
        }

        private void mediaTimer_Tick(object sender, EventArgs e)
        {
            if (m_player != null)
            {
                // Times are truncated to whole seconds; 125 seconds shows as "2:05".
                int currentTime = (int)m_player.CurrentTime;
                int durationTime = (int)m_player.DurationTime;
                musicProgressBar.Value = currentTime;
                musicStatusLabel.Text = String.Format( "再生中 {0}:{1:00}/{2}:{3:00}", currentTime / 60, currentTime % 60, durationTime / 60, durationTime % 60);
                // The title of the playing row takes over the encode label only while no encode
                // runs.
                if (m_encoder == null && m_playingRow != null)
                {
                    string title = (string)m_playingRow[titleColumn];
                    encodeStatusLabel.Text = title;
                }
            }

            if (m_encoder != null)
            {
                // Times are kept in tenths of a second: 12.3 s of 60 s gives 123*100/600 = 20
                // percent.
                int currentTime = (int)(m_encoder.CurrentTime * 10);
                int durationTime = (int)(m_encoder.DurationTime * 10);
                // A zero duration would divide by zero, so the raw tenths count is shown instead.
                if (durationTime != 0)
                {
                    encodeStatusLabel.Text = String.Format("エンコード中 {0}%", currentTime * 100 / durationTime);
                }
                else
                {
                    encodeStatusLabel.Text = "エンコード中 " + (currentTime).ToString();
                }
            }
        }

        private void saveFileDialog_FileOk(object sender, CancelEventArgs e)
        {

        }

        private void musicProgressBar_Click(object sender, EventArgs e)
        {
            if (m_player != null)
            {
                MouseEventArgs mouseArgs = (MouseEventArgs)e;
                double durationTime = m_player.DurationTime;
                // Maps the click's x position onto the track: with 200 s, a 100-pixel bar and X =
                // 25, it seeks to 50 s.
                double pos = durationTime * mouseArgs.X / musicProgressBar.Size.Width;
                m_player.Seek( pos );
            }
        }

        private void encodeContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // Shows the three encode entries while idle and only Encode Stop while an encode runs.
            bool encoding = (m_encoder != null);
            encodeToADPCMToolStripMenuItem.Visible = !encoding;
            encodeToPCMToolStripMenuItem.Visible = !encoding;
            encodeToATRAC3ToolStripMenuItem.Visible = !encoding;
            encodeStopToolStripMenuItem.Visible = encoding;
        }

        private void encodeToPCMToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EncodeStart(MusicEncoder.EncodeType.PCM);
        }

        private void encodeToATRAC3ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EncodeStart(MusicEncoder.EncodeType.ATRAC3);
        }

        private void encodeToADPCMToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EncodeStart(MusicEncoder.EncodeType.ADPCM);
        }

        private void mainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Asks only when the user closes the window during an encode; other close reasons go
            // ahead without asking.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                if (m_encoder != null)
                {
                    DialogResult result = MessageBox.Show("ファイルをエンコード中です。途中で閉じてもよろしいですか？", "終了確認", MessageBoxButtons.YesNo);
                    if (result == DialogResult.No)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        private void ToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void encodeStopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_encoder != null)
            {
                // The path is read before EncodeStop disposes the encoder, and the partial output
                // is deleted once the graph has let go of it.
                string outputFilename = m_encoder.OutputFilename;
                m_encoder.Stop();
                EncodeStop();
                // The partial output is removed, so a stopped encode leaves no file behind.
                File.Delete(outputFilename);
            }
            // The label is set even when no encode was running.
            encodeStatusLabel.Text = "エンコード中断";
        }

        private void playToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MusicPlay();
        }

        private void stopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MusicStop();
            // The label is set whether or not a player existed.
            musicStatusLabel.Text = "再生完了";
        }

        private void pauseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MusicPause();
        }

        private void exitXToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // このフォームを閉じます
            Close();
        }

        private void dataGridView_DragDrop(object sender, DragEventArgs e)
        {
            string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            // Only the first of several dropped files is played; it does not need to match a grid
            // row.
            if (filenames.Length >= 1)
            {
                MusicStart(filenames[0]);
            }
        }

        private void dataGridView_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // File drops are accepted; any other data is refused.
                e.Effect = DragDropEffects.All;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void dataGridView_DragLeave(object sender, EventArgs e)
        {
        }
    }
}
