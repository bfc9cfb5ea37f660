using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using XiMusicConverter;

/// <summary>
/// The music converter's window on a made install folder, its messages pumped as the program's
/// loop would. Needs a display (Xvfb).
/// </summary>
public class ConverterTests : IDisposable
{
	readonly MadeInstall m_install = new MadeInstall();
	readonly string m_twoSeconds, m_halfSecond;
	readonly string m_workingFolder = Environment.CurrentDirectory;
	mainForm m_form;

	public ConverterTests()
	{
		// Two files for track 1. The grid lists the one in folder 2, which is newest, so "media"
		// is m_twoSeconds.
		m_install.AddMusic(1, 1, 10);
		// 352,800 bytes are two seconds at 176,400 bytes a second, and 88,200 bytes are half a
		// second.
		m_twoSeconds = m_install.AddMusic(2, 1, 2 * 176400);
		m_halfSecond = m_install.AddMusic(1, 7, 176400 / 2);
		m_install.Write("ff11music.xml", System.Text.Encoding.UTF8.GetBytes(
			"<ff11music><bgm><id>1</id><title>Ronfaure</title><kind>field</kind></bgm></ff11music>"));
		// The working directory is process-wide, so Dispose puts it back.
		Environment.CurrentDirectory = m_install.Folder.FullName;
	}

	public void Dispose()
	{
		if (m_form != null)
		{
			m_form.Dispose();
		}
		// The working directory goes back before the folder is deleted, so the folder being
		// deleted is not the current one.
		Environment.CurrentDirectory = m_workingFolder;
		m_install.Dispose();
	}

	static T Get<T>(object owner, string name)
	{
		// Fields are read by name. A renamed field makes GetField return null, and the test then
		// fails with a NullReferenceException.
		return (T)typeof(mainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
	}

	static void Click(mainForm form, string menuItem)
	{
		Get<ToolStripMenuItem>(form, menuItem).PerformClick();
	}

	string Status(string label)
	{
		return Get<ToolStripStatusLabel>(m_form, label).Text;
	}

	MusicPlayer Player
	{
		get { return Get<MusicPlayer>(m_form, "m_player"); }
	}

	/// <summary>
	/// Runs the window's messages until the condition holds, or fails after the time given.
	/// </summary>
	static void PumpUntil(Func<bool> condition, int milliseconds = 3000)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!condition())
		{
			// The condition is checked before each pump, so one that already holds never fails.
			Assert.True(watch.ElapsedMilliseconds < milliseconds, "condition not met in time");
			Application.DoEvents();
			Thread.Sleep(20);
		}
	}

	mainForm Open(int selectedRow = 0)
	{
		m_form = new mainForm();
		m_form.Show();
		// Runs the messages queued by Show before the grid is read.
		Application.DoEvents();
		DataGridView grid = Get<DataGridView>(m_form, "dataGridView");
		// With no install folder the grid is empty, and then no row is selected.
		if (grid.Rows.Count > selectedRow)
		{
			grid.Rows[selectedRow].Selected = true;
		}
		return m_form;
	}

	[Fact]
	public void GridListsEveryMusicFileKeepingTitlesOfTheXml()
	{
		Open();
		DataTable table = Get<DataTable>(m_form, "bgmTable");

		Assert.Equal(2, table.Rows.Count);
		DataRow known = table.Rows.Find(1);
		Assert.Equal("Ronfaure", known["title"]);
		Assert.Equal("field", known["kind"]);
		Assert.Equal(m_twoSeconds, known["media"]);
		DataRow added = table.Rows.Find(7);
		// A file missing from the XML gets a title made from its number and the kind "new".
		Assert.Equal("music007", added["title"]);
		Assert.Equal("new", added["kind"]);
		Assert.Equal(2, Get<DataGridView>(m_form, "dataGridView").Rows.Count);
	}

	[Fact]
	public void WindowOpensWithErrorWhenInstallFolderIsNotRegistered()
	{
		Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(MadeInstall.RegistryRoot);
		Open();

		Assert.Contains("Exception", Status("errorStatusLabel"));
		Assert.Equal(0, Get<DataTable>(m_form, "bgmTable").Rows.Count);
	}

	[Fact]
	public void PlayShowsProgressAndRepeatsTracksOfOneSecondOrMore()
	{
		Open();
		Click(m_form, "playToolStripMenuItem");

		// The status first reaches 0:01 and then 0:00 again, which shows that the two-second track
		// started over.
		PumpUntil(() => Status("musicStatusLabel") == "再生中 0:01/0:02");
		Assert.Equal(1, Get<ToolStripProgressBar>(m_form, "musicProgressBar").Value);
		Assert.Equal(2, Get<ToolStripProgressBar>(m_form, "musicProgressBar").Maximum);
		Assert.Equal("Ronfaure", Status("encodeStatusLabel"));
		PumpUntil(() => Status("musicStatusLabel") == "再生中 0:00/0:02");
		Assert.NotNull(Player);
	}

	[Fact]
	public void ShortTrackStopsAndMissingFileIsRefused()
	{
		Open(1);
		m_form.MusicStart();

		// The half-second track is not repeated, and its player is released.
		PumpUntil(() => Status("musicStatusLabel") == "1秒以下のファイルは繰り返し再生されません");
		Assert.Null(Player);

		m_form.MusicStart(Path.Combine(m_install.Folder.FullName, "missing.bgw"));
		Assert.StartsWith("このファイルは再生できません。 (", Status("errorStatusLabel"));
		Assert.Null(Player);
	}

	[Fact]
	public void PauseHoldsThePositionAndPlayGoesOn()
	{
		Open();
		Get<System.Windows.Forms.Timer>(m_form, "mediaTimer").Enabled = false;
		m_form.MusicStart();
		// Waits so the position is past zero when paused.
		Thread.Sleep(300);
		Click(m_form, "pauseToolStripMenuItem");

		PumpUntil(() => Status("musicStatusLabel") == "停止中");
		double paused = Player.CurrentTime;
		Thread.Sleep(300);
		// Exact equality: a paused position does not move at all.
		Assert.Equal(paused, Player.CurrentTime);
		Click(m_form, "playToolStripMenuItem");
		PumpUntil(() => Player.CurrentTime > paused);
		// Play goes on from the paused point; it does not start over or skip ahead.
		Assert.True(Player.CurrentTime < paused + 0.5);
	}

	[Fact]
	public void StopEndsPlaying()
	{
		Open();
		m_form.MusicStart();
		Click(m_form, "stopToolStripMenuItem");

		Assert.Null(Player);
		Assert.Equal("再生完了", Status("musicStatusLabel"));
	}

	[Fact]
	public void SeekJumpsToThePositionAndVolumeIsKept()
	{
		MusicPlayer player = new MusicPlayer(m_twoSeconds);
		player.Play();
		player.Seek(1.5);

		// The range allows for the time that runs after the seek.
		Assert.InRange(player.CurrentTime, 1.5, 1.9);
		Assert.Equal(2.0, player.DurationTime);
		player.Volume = -50.0;
		Assert.Equal(-50.0, player.Volume);
		player.Stop();
		player.Dispose();
	}

	[Fact]
	public void DroppedFilePlays()
	{
		Open();
		DataObject data = new DataObject(DataFormats.FileDrop, new string[] { m_halfSecond, m_twoSeconds });
		// OnDragDrop is protected, so it is called through reflection. Only the first dropped file
		// is played.
		typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(
			Get<DataGridView>(m_form, "dataGridView"), new object[] { new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.All) });

		Assert.Equal(m_halfSecond, Player.InputFilename);
	}

	[Fact]
	public void EncodeWithoutCompressorShowsTheError()
	{
		Open();
		string input = m_install.Write("song.wav", new byte[1000]);
		m_form.EncodeStart(input, Path.Combine(m_install.Folder.FullName, "(1) song.bgw"), MusicEncoder.EncodeType.ATRAC3, 1);

		Assert.StartsWith("このファイルはエンコードできません。 (", Status("errorStatusLabel"));
		Assert.Null(Get<MusicEncoder>(m_form, "m_encoder"));
	}

	[Fact]
	public void EncodeStopIsOfferedOnlyWhileEncoding()
	{
		Open();
		typeof(mainForm).GetMethod("encodeContextMenuStrip_Opening", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(
			m_form, new object[] { null, new System.ComponentModel.CancelEventArgs() });

		// Nothing is being encoded, so only the start items are offered.
		Assert.False(Get<ToolStripMenuItem>(m_form, "encodeStopToolStripMenuItem").Available);
		Assert.True(Get<ToolStripMenuItem>(m_form, "encodeToPCMToolStripMenuItem").Available);
		Click(m_form, "encodeStopToolStripMenuItem");
		// Stop with no encoder running still sets the status.
		Assert.Equal("エンコード中断", Status("encodeStatusLabel"));
	}

	[Fact]
	public void ExitClosesTheWindow()
	{
		Open();
		Click(m_form, "exitXToolStripMenuItem");

		Assert.True(m_form.IsDisposed);
	}
}
