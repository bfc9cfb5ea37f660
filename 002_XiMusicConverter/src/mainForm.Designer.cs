using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FF11;

namespace XiMusicConverter 
{
    partial class mainForm 
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripMenuItem filesToolStripMenuItem;
       private System.Windows.Forms.ToolStripMenuItem exitXToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem playerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem playToolStripMenuItem;
        private System.Data.DataSet musicDataSet;
        private System.Data.DataTable bgmTable;
        private System.Data.DataColumn filenameColumn;
        private System.Data.DataColumn titleColumn;
        private System.Data.DataColumn kindColumn;
        private System.Data.DataColumn idColumn;
        private ToolStripProgressBar musicProgressBar;
        private ToolStripStatusLabel musicStatusLabel;
        private Timer mediaTimer;
        private System.Windows.Forms.SaveFileDialog encodeSaveFileDialog;
        private System.Windows.Forms.OpenFileDialog encodeOpenFileDialog;
        private System.Windows.Forms.ContextMenuStrip encodeContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem encodeToPCMToolStripMenuItem;
        private DataGridView dataGridView;
        private DataGridViewTextBoxColumn kindDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn titleDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn id;
        private DataGridViewTextBoxColumn mediaDataGridViewTextBoxColumn;
        private ToolStripStatusLabel encodeStatusLabel;
        private ToolStripMenuItem stopToolStripMenuItem;
        private ToolStripMenuItem encodeToATRAC3ToolStripMenuItem;
        private ToolStripMenuItem encodeToADPCMToolStripMenuItem;
        private ToolStripMenuItem encodeStopToolStripMenuItem;
        private ToolStripMenuItem pauseToolStripMenuItem;
        private ToolStripStatusLabel errorStatusLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing && m_player != null)
            {
                m_player.Dispose();
                m_player = null;
            }
            if (disposing && m_encoder != null)
            {
                m_encoder.Dispose();
                m_encoder = null;
            }

            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.filesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitXToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.playerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.playToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pauseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.musicStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.musicProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.encodeStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.errorStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.musicDataSet = new System.Data.DataSet();
            this.bgmTable = new System.Data.DataTable();
            this.filenameColumn = new System.Data.DataColumn();
            this.titleColumn = new System.Data.DataColumn();
            this.kindColumn = new System.Data.DataColumn();
            this.idColumn = new System.Data.DataColumn();
            this.mediaTimer = new System.Windows.Forms.Timer(this.components);
            this.encodeSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.encodeOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.encodeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.encodeToPCMToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.encodeToATRAC3ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.encodeToADPCMToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.encodeStopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.kindDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.titleDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mediaDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.menuStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.musicDataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bgmTable)).BeginInit();
            this.encodeContextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.filesToolStripMenuItem,
            this.playerToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(584, 24);
            this.menuStrip.TabIndex = 0;
            this.menuStrip.Text = "menuStrip1";
            // 
            // filesToolStripMenuItem
            // 
            this.filesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitXToolStripMenuItem});
            this.filesToolStripMenuItem.Name = "filesToolStripMenuItem";
            this.filesToolStripMenuItem.Size = new System.Drawing.Size(51, 20);
            this.filesToolStripMenuItem.Text = "File(&F)";
            // 
            // exitXToolStripMenuItem
            // 
            this.exitXToolStripMenuItem.Name = "exitXToolStripMenuItem";
            this.exitXToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.exitXToolStripMenuItem.Text = "Exit(&X)";
            this.exitXToolStripMenuItem.Click += new System.EventHandler(this.exitXToolStripMenuItem_Click);
            // 
            // playerToolStripMenuItem
            // 
            this.playerToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.playToolStripMenuItem,
            this.pauseToolStripMenuItem,
            this.stopToolStripMenuItem});
            this.playerToolStripMenuItem.Name = "playerToolStripMenuItem";
            this.playerToolStripMenuItem.Size = new System.Drawing.Size(49, 20);
            this.playerToolStripMenuItem.Text = "Player";
            // 
            // playToolStripMenuItem
            // 
            this.playToolStripMenuItem.Name = "playToolStripMenuItem";
            this.playToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.playToolStripMenuItem.Text = "Play";
            this.playToolStripMenuItem.Click += new System.EventHandler(this.playToolStripMenuItem_Click);
            // 
            // pauseToolStripMenuItem
            // 
            this.pauseToolStripMenuItem.Name = "pauseToolStripMenuItem";
            this.pauseToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.pauseToolStripMenuItem.Text = "Pause";
            this.pauseToolStripMenuItem.Click += new System.EventHandler(this.pauseToolStripMenuItem_Click);
            // 
            // stopToolStripMenuItem
            // 
            this.stopToolStripMenuItem.Name = "stopToolStripMenuItem";
            this.stopToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.stopToolStripMenuItem.Text = "Stop";
            this.stopToolStripMenuItem.Click += new System.EventHandler(this.stopToolStripMenuItem_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.musicStatusLabel,
            this.musicProgressBar,
            this.encodeStatusLabel,
            this.errorStatusLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 399);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(584, 22);
            this.statusStrip.TabIndex = 1;
            this.statusStrip.Text = "statusStrip1";
            // 
            // musicStatusLabel
            // 
            this.musicStatusLabel.Name = "musicStatusLabel";
            this.musicStatusLabel.Size = new System.Drawing.Size(51, 17);
            this.musicStatusLabel.Text = "0:00/0:00";
            // 
            // musicProgressBar
            // 
            this.musicProgressBar.Name = "musicProgressBar";
            this.musicProgressBar.Size = new System.Drawing.Size(100, 16);
            this.musicProgressBar.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.musicProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.musicProgressBar.Click += new System.EventHandler(this.musicProgressBar_Click);
            // 
            // encodeStatusLabel
            // 
            this.encodeStatusLabel.Name = "encodeStatusLabel";
            this.encodeStatusLabel.Size = new System.Drawing.Size(23, 17);
            this.encodeStatusLabel.Text = "---";
            // 
            // errorStatusLabel
            // 
            this.errorStatusLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.errorStatusLabel.Name = "errorStatusLabel";
            this.errorStatusLabel.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.errorStatusLabel.Size = new System.Drawing.Size(393, 17);
            this.errorStatusLabel.Spring = true;
            this.errorStatusLabel.Text = "セルをダブルクリックで再生。右クリックでエンコード。";
            this.errorStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.errorStatusLabel.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            // 
            // musicDataSet
            // 
            this.musicDataSet.DataSetName = "ff11music";
            this.musicDataSet.Locale = new System.Globalization.CultureInfo("ja");
            this.musicDataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.bgmTable});
            // 
            // bgmTable
            // 
            this.bgmTable.Columns.AddRange(new System.Data.DataColumn[] {
            this.filenameColumn,
            this.titleColumn,
            this.kindColumn,
            this.idColumn});
            this.bgmTable.Constraints.AddRange(new System.Data.Constraint[] {
            new System.Data.UniqueConstraint("Constraint1", new string[] {
                        "id"}, true)});
            this.bgmTable.PrimaryKey = new System.Data.DataColumn[] {
        this.idColumn};
            this.bgmTable.TableName = "bgm";
            // 
            // filenameColumn
            // 
            this.filenameColumn.Caption = "ファイル名";
            this.filenameColumn.ColumnMapping = System.Data.MappingType.Hidden;
            this.filenameColumn.ColumnName = "media";
            // 
            // titleColumn
            // 
            this.titleColumn.Caption = "タイトル";
            this.titleColumn.ColumnName = "title";
            // 
            // kindColumn
            // 
            this.kindColumn.Caption = "種類";
            this.kindColumn.ColumnName = "kind";
            // 
            // idColumn
            // 
            this.idColumn.AllowDBNull = false;
            this.idColumn.Caption = "ID";
            this.idColumn.ColumnName = "id";
            this.idColumn.DataType = typeof(int);
            // 
            // mediaTimer
            // 
            this.mediaTimer.Interval = 250;
            this.mediaTimer.Tick += new System.EventHandler(this.mediaTimer_Tick);
            // 
            // encodeSaveFileDialog
            // 
            this.encodeSaveFileDialog.Filter = "ff11 music files(*.bgw,*.spw)|*.bgw;*.spw|all files|*.*";
            // 
            // encodeOpenFileDialog
            // 
            this.encodeOpenFileDialog.Filter = "Audio files|*.wav;*.mp3;*.ogg;*.m4a;*.wma;*.acc;*.aif;*.au|all files|*.*";
            this.encodeOpenFileDialog.RestoreDirectory = true;
            // 
            // encodeContextMenuStrip
            // 
            this.encodeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.encodeToPCMToolStripMenuItem,
            this.encodeToATRAC3ToolStripMenuItem,
            this.encodeToADPCMToolStripMenuItem,
            this.encodeStopToolStripMenuItem});
            this.encodeContextMenuStrip.Name = "encodeContextMenuStrip";
            this.encodeContextMenuStrip.Size = new System.Drawing.Size(208, 92);
            this.encodeContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.encodeContextMenuStrip_Opening);
            // 
            // encodeToPCMToolStripMenuItem
            // 
            this.encodeToPCMToolStripMenuItem.Name = "encodeToPCMToolStripMenuItem";
            this.encodeToPCMToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.encodeToPCMToolStripMenuItem.Text = "Encode to BGW (PCM)";
            this.encodeToPCMToolStripMenuItem.Click += new System.EventHandler(this.encodeToPCMToolStripMenuItem_Click);
            // 
            // encodeToATRAC3ToolStripMenuItem
            // 
            this.encodeToATRAC3ToolStripMenuItem.Name = "encodeToATRAC3ToolStripMenuItem";
            this.encodeToATRAC3ToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.encodeToATRAC3ToolStripMenuItem.Text = "Encode to BGW (ATRAC3)";
            this.encodeToATRAC3ToolStripMenuItem.Click += new System.EventHandler(this.encodeToATRAC3ToolStripMenuItem_Click);
            // 
            // encodeToADPCMToolStripMenuItem
            // 
            this.encodeToADPCMToolStripMenuItem.Name = "encodeToADPCMToolStripMenuItem";
            this.encodeToADPCMToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.encodeToADPCMToolStripMenuItem.Text = "Encode to BGW (ADPCM)";
            this.encodeToADPCMToolStripMenuItem.Click += new System.EventHandler(this.encodeToADPCMToolStripMenuItem_Click);
            // 
            // encodeStopToolStripMenuItem
            // 
            this.encodeStopToolStripMenuItem.Name = "encodeStopToolStripMenuItem";
            this.encodeStopToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.encodeStopToolStripMenuItem.Text = "Encode Stop";
            this.encodeStopToolStripMenuItem.Click += new System.EventHandler(this.encodeStopToolStripMenuItem_Click);
            // 
            // dataGridView
            // 
            this.dataGridView.AllowDrop = true;
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeColumns = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.AutoGenerateColumns = false;
            this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllHeaders;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.kindDataGridViewTextBoxColumn,
            this.titleDataGridViewTextBoxColumn,
            this.id,
            this.mediaDataGridViewTextBoxColumn});
            this.dataGridView.ContextMenuStrip = this.encodeContextMenuStrip;
            this.dataGridView.DataMember = "bgm";
            this.dataGridView.DataSource = this.musicDataSet;
            this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView.Location = new System.Drawing.Point(0, 24);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowTemplate.Height = 21;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.Size = new System.Drawing.Size(584, 375);
            this.dataGridView.TabIndex = 5;
            this.dataGridView.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellContentDoubleClick);
            this.dataGridView.DragEnter += new System.Windows.Forms.DragEventHandler(this.dataGridView_DragEnter);
            this.dataGridView.RowHeaderMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_RowHeaderMouseDoubleClick);
            this.dataGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataGridView_DragDrop);
            this.dataGridView.DragLeave += new System.EventHandler(this.dataGridView_DragLeave);
            // 
            // kindDataGridViewTextBoxColumn
            // 
            this.kindDataGridViewTextBoxColumn.DataPropertyName = "kind";
            this.kindDataGridViewTextBoxColumn.HeaderText = "kind";
            this.kindDataGridViewTextBoxColumn.Name = "kindDataGridViewTextBoxColumn";
            this.kindDataGridViewTextBoxColumn.ReadOnly = true;
            this.kindDataGridViewTextBoxColumn.Width = 51;
            // 
            // titleDataGridViewTextBoxColumn
            // 
            this.titleDataGridViewTextBoxColumn.DataPropertyName = "title";
            this.titleDataGridViewTextBoxColumn.HeaderText = "title";
            this.titleDataGridViewTextBoxColumn.Name = "titleDataGridViewTextBoxColumn";
            this.titleDataGridViewTextBoxColumn.ReadOnly = true;
            this.titleDataGridViewTextBoxColumn.Width = 50;
            // 
            // id
            // 
            this.id.DataPropertyName = "id";
            this.id.HeaderText = "id";
            this.id.Name = "id";
            this.id.ReadOnly = true;
            this.id.Width = 39;
            // 
            // mediaDataGridViewTextBoxColumn
            // 
            this.mediaDataGridViewTextBoxColumn.DataPropertyName = "media";
            this.mediaDataGridViewTextBoxColumn.HeaderText = "media";
            this.mediaDataGridViewTextBoxColumn.Name = "mediaDataGridViewTextBoxColumn";
            this.mediaDataGridViewTextBoxColumn.ReadOnly = true;
            this.mediaDataGridViewTextBoxColumn.Visible = false;
            this.mediaDataGridViewTextBoxColumn.Width = 60;
            // 
            // mainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 421);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "mainForm";
            this.Text = "XiMusicConverter 1.01";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.mainForm_FormClosing);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.musicDataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bgmTable)).EndInit();
            this.encodeContextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
