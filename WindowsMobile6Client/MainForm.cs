/*
 * Turns the form into a touch remote for a MediaPortal music player: four tabs (Now Playing, Music
 * Selection, About, Setup), a menu, and two wait overlays. Most handlers first call
 * ResetLCDTimeOutTimer and then forward the tap to the single static ProntoScriptFunctions
 * instance, which the constructor builds around the form itself. Setup and Defaults only move
 * values between the Settings class and the text boxes. Entering the Setup tab drops the
 * connection and blocks reconnects, and leaving it reconnects. PowerManager keeps the backlight on
 * while the form is active and pings the server when the device resumes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsMobile6Client
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		#region  Windows Form Designer generated code 

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on the explicit Dispose path, never from the
            // finalizer; the base form is disposed in both cases.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.TabPage tabPageSetup;
        private System.Windows.Forms.TabPage tabPageMusicSelection;
        /// <summary>
        /// Controls declared public can be reached by code that holds the form reference, such as
        /// the ProntoScriptFunctions built in the constructor.
        /// </summary>
        public System.Windows.Forms.Button buttonSelect;
        public System.Windows.Forms.Button buttonMoreEntries;
        public System.Windows.Forms.Label ITEMSINLIST;
        public System.Windows.Forms.ListBox LISTBOX;
        public System.Windows.Forms.Button ALBUMLISTBUTTON;
        public System.Windows.Forms.Button ARTISTLISTBUTTON;
        public System.Windows.Forms.Button PLAYLISTBUTTON;
        public System.Windows.Forms.Button GENREBUTTON;
        public System.Windows.Forms.Button DIRECTORYLISTBUTTON;
        public System.Windows.Forms.Button NOWPLAYINGBUTTON;
        private System.Windows.Forms.TabPage tabPageNowPlaying;
        private System.Windows.Forms.PictureBox pictureBoxNEXT;
        private System.Windows.Forms.PictureBox pictureBoxPREV;
        private System.Windows.Forms.PictureBox pictureBoxFFWD;
        private System.Windows.Forms.PictureBox pictureBoxRWD;
        private System.Windows.Forms.PictureBox pictureBoxPAUSE;
        private System.Windows.Forms.PictureBox pictureBoxSTOP;
        public System.Windows.Forms.Label PLAYERSTATUS;
        public System.Windows.Forms.Label LABELTIMEELAPSED;
        private System.Windows.Forms.Panel panel1;
        public System.Windows.Forms.ProgressBar PROGRESBAR;
        private System.Windows.Forms.Panel panel2;
        public System.Windows.Forms.PictureBox ALBUMART;
        public System.Windows.Forms.Label LABELALBUM;
        public System.Windows.Forms.Label LABELARTIST;
        public System.Windows.Forms.Label LABELTITLE;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.Label LABELDURATION;
        private System.Windows.Forms.TabControl tabControlResources;
        public System.Windows.Forms.Button WAITICONPLACEHOLDER;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox Settings_IPAddress;
        private System.Windows.Forms.TextBox Settings_MessagePort;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox Settings_DisplayTimeout;
        private System.Windows.Forms.TextBox Settings_CacheBuffers;
        private System.Windows.Forms.TextBox Settings_EntriesAtOnce;
        private System.Windows.Forms.TextBox Settings_DataPort;
        private System.Windows.Forms.TabPage tabPageAbout;
        public System.Windows.Forms.PictureBox DEFAULTALBUMCOVER;
        public System.Windows.Forms.Button buttonSaveSettings;
        public System.Windows.Forms.Button buttonDefaultSettings;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItemSleep;
        private System.Windows.Forms.MenuItem menuItemVolumeUp;
        private System.Windows.Forms.MenuItem menuItemVolumeDown;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItemForceReconnect;
        private System.Windows.Forms.MenuItem menuItemQuit;
        private System.Windows.Forms.CheckBox Settings_DownloadAbumArt;
        private System.Windows.Forms.Label label16;
        /// <summary>
        /// DIALOGPLEASEWAIT and WAITICONPLACEHOLDER are added to the form before the tab control,
        /// which puts them above every tab in z-order so they can cover whatever page is showing.
        /// </summary>
        public System.Windows.Forms.Button DIALOGPLEASEWAIT;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.tabPageSetup = new System.Windows.Forms.TabPage();
            this.label16 = new System.Windows.Forms.Label();
            this.Settings_DownloadAbumArt = new System.Windows.Forms.CheckBox();
            this.buttonDefaultSettings = new System.Windows.Forms.Button();
            this.buttonSaveSettings = new System.Windows.Forms.Button();
            this.Settings_DisplayTimeout = new System.Windows.Forms.TextBox();
            this.Settings_CacheBuffers = new System.Windows.Forms.TextBox();
            this.Settings_EntriesAtOnce = new System.Windows.Forms.TextBox();
            this.Settings_DataPort = new System.Windows.Forms.TextBox();
            this.Settings_MessagePort = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.Settings_IPAddress = new System.Windows.Forms.TextBox();
            this.tabPageMusicSelection = new System.Windows.Forms.TabPage();
            this.buttonSelect = new System.Windows.Forms.Button();
            this.buttonMoreEntries = new System.Windows.Forms.Button();
            this.ITEMSINLIST = new System.Windows.Forms.Label();
            this.LISTBOX = new System.Windows.Forms.ListBox();
            this.ALBUMLISTBUTTON = new System.Windows.Forms.Button();
            this.ARTISTLISTBUTTON = new System.Windows.Forms.Button();
            this.PLAYLISTBUTTON = new System.Windows.Forms.Button();
            this.GENREBUTTON = new System.Windows.Forms.Button();
            this.DIRECTORYLISTBUTTON = new System.Windows.Forms.Button();
            this.NOWPLAYINGBUTTON = new System.Windows.Forms.Button();
            this.tabPageNowPlaying = new System.Windows.Forms.TabPage();
            this.pictureBoxNEXT = new System.Windows.Forms.PictureBox();
            this.pictureBoxPREV = new System.Windows.Forms.PictureBox();
            this.pictureBoxFFWD = new System.Windows.Forms.PictureBox();
            this.pictureBoxRWD = new System.Windows.Forms.PictureBox();
            this.pictureBoxPAUSE = new System.Windows.Forms.PictureBox();
            this.pictureBoxSTOP = new System.Windows.Forms.PictureBox();
            this.PLAYERSTATUS = new System.Windows.Forms.Label();
            this.LABELTIMEELAPSED = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.PROGRESBAR = new System.Windows.Forms.ProgressBar();
            this.panel2 = new System.Windows.Forms.Panel();
            this.ALBUMART = new System.Windows.Forms.PictureBox();
            this.LABELALBUM = new System.Windows.Forms.Label();
            this.LABELARTIST = new System.Windows.Forms.Label();
            this.LABELTITLE = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.LABELDURATION = new System.Windows.Forms.Label();
            this.tabControlResources = new System.Windows.Forms.TabControl();
            this.tabPageAbout = new System.Windows.Forms.TabPage();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.DEFAULTALBUMCOVER = new System.Windows.Forms.PictureBox();
            this.WAITICONPLACEHOLDER = new System.Windows.Forms.Button();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemSleep = new System.Windows.Forms.MenuItem();
            this.menuItemVolumeUp = new System.Windows.Forms.MenuItem();
            this.menuItemVolumeDown = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemForceReconnect = new System.Windows.Forms.MenuItem();
            this.menuItemQuit = new System.Windows.Forms.MenuItem();
            this.DIALOGPLEASEWAIT = new System.Windows.Forms.Button();
            this.tabPageSetup.SuspendLayout();
            this.tabPageMusicSelection.SuspendLayout();
            this.tabPageNowPlaying.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabControlResources.SuspendLayout();
            this.tabPageAbout.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPageSetup
            // 
            this.tabPageSetup.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.tabPageSetup.Controls.Add(this.label16);
            this.tabPageSetup.Controls.Add(this.Settings_DownloadAbumArt);
            this.tabPageSetup.Controls.Add(this.buttonDefaultSettings);
            this.tabPageSetup.Controls.Add(this.buttonSaveSettings);
            this.tabPageSetup.Controls.Add(this.Settings_DisplayTimeout);
            this.tabPageSetup.Controls.Add(this.Settings_CacheBuffers);
            this.tabPageSetup.Controls.Add(this.Settings_EntriesAtOnce);
            this.tabPageSetup.Controls.Add(this.Settings_DataPort);
            this.tabPageSetup.Controls.Add(this.Settings_MessagePort);
            this.tabPageSetup.Controls.Add(this.label11);
            this.tabPageSetup.Controls.Add(this.label10);
            this.tabPageSetup.Controls.Add(this.label9);
            this.tabPageSetup.Controls.Add(this.label8);
            this.tabPageSetup.Controls.Add(this.label7);
            this.tabPageSetup.Controls.Add(this.label6);
            this.tabPageSetup.Controls.Add(this.Settings_IPAddress);
            this.tabPageSetup.Location = new System.Drawing.Point(0, 0);
            this.tabPageSetup.Name = "tabPageSetup";
            this.tabPageSetup.Size = new System.Drawing.Size(240, 242);
            this.tabPageSetup.Text = "Setup";
            // 
            // label16
            // 
            this.label16.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label16.Location = new System.Drawing.Point(3, 182);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(130, 13);
            this.label16.Text = "Download album art";
            // 
            // Settings_DownloadAbumArt
            // 
            this.Settings_DownloadAbumArt.Location = new System.Drawing.Point(133, 182);
            this.Settings_DownloadAbumArt.Name = "Settings_DownloadAbumArt";
            this.Settings_DownloadAbumArt.Size = new System.Drawing.Size(24, 20);
            this.Settings_DownloadAbumArt.TabIndex = 83;
            // 
            // buttonDefaultSettings
            // 
            this.buttonDefaultSettings.BackColor = System.Drawing.Color.Green;
            this.buttonDefaultSettings.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.buttonDefaultSettings.ForeColor = System.Drawing.Color.Yellow;
            this.buttonDefaultSettings.Location = new System.Drawing.Point(152, 205);
            this.buttonDefaultSettings.Name = "buttonDefaultSettings";
            this.buttonDefaultSettings.Size = new System.Drawing.Size(67, 30);
            this.buttonDefaultSettings.TabIndex = 76;
            this.buttonDefaultSettings.Text = "Defaults";
            this.buttonDefaultSettings.Click += new System.EventHandler(this.buttonDefaultSettings_Click);
            // 
            // buttonSaveSettings
            // 
            this.buttonSaveSettings.BackColor = System.Drawing.Color.Green;
            this.buttonSaveSettings.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.buttonSaveSettings.ForeColor = System.Drawing.Color.Yellow;
            this.buttonSaveSettings.Location = new System.Drawing.Point(17, 205);
            this.buttonSaveSettings.Name = "buttonSaveSettings";
            this.buttonSaveSettings.Size = new System.Drawing.Size(89, 30);
            this.buttonSaveSettings.TabIndex = 75;
            this.buttonSaveSettings.Text = "Save Settings";
            this.buttonSaveSettings.Click += new System.EventHandler(this.buttonSaveSettings_Click);
            // 
            // Settings_DisplayTimeout
            // 
            this.Settings_DisplayTimeout.Location = new System.Drawing.Point(137, 147);
            this.Settings_DisplayTimeout.Name = "Settings_DisplayTimeout";
            this.Settings_DisplayTimeout.Size = new System.Drawing.Size(100, 21);
            this.Settings_DisplayTimeout.TabIndex = 74;
            this.Settings_DisplayTimeout.Visible = false;
            // 
            // Settings_CacheBuffers
            // 
            this.Settings_CacheBuffers.Location = new System.Drawing.Point(137, 120);
            this.Settings_CacheBuffers.Name = "Settings_CacheBuffers";
            this.Settings_CacheBuffers.Size = new System.Drawing.Size(100, 21);
            this.Settings_CacheBuffers.TabIndex = 73;
            // 
            // Settings_EntriesAtOnce
            // 
            this.Settings_EntriesAtOnce.Location = new System.Drawing.Point(137, 93);
            this.Settings_EntriesAtOnce.Name = "Settings_EntriesAtOnce";
            this.Settings_EntriesAtOnce.Size = new System.Drawing.Size(100, 21);
            this.Settings_EntriesAtOnce.TabIndex = 72;
            // 
            // Settings_DataPort
            // 
            this.Settings_DataPort.Location = new System.Drawing.Point(137, 66);
            this.Settings_DataPort.Name = "Settings_DataPort";
            this.Settings_DataPort.Size = new System.Drawing.Size(100, 21);
            this.Settings_DataPort.TabIndex = 71;
            // 
            // Settings_MessagePort
            // 
            this.Settings_MessagePort.Location = new System.Drawing.Point(137, 39);
            this.Settings_MessagePort.Name = "Settings_MessagePort";
            this.Settings_MessagePort.Size = new System.Drawing.Size(100, 21);
            this.Settings_MessagePort.TabIndex = 70;
            // 
            // label11
            // 
            this.label11.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label11.Location = new System.Drawing.Point(3, 155);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(130, 13);
            this.label11.Text = "Display Timeout (seconds)";
            this.label11.Visible = false;
            // 
            // label10
            // 
            this.label10.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label10.Location = new System.Drawing.Point(3, 128);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(130, 13);
            this.label10.Text = "# cache buffers (max 20)";
            // 
            // label9
            // 
            this.label9.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label9.Location = new System.Drawing.Point(3, 101);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(130, 13);
            this.label9.Text = "Max # entries at once";
            // 
            // label8
            // 
            this.label8.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label8.Location = new System.Drawing.Point(3, 74);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(130, 13);
            this.label8.Text = "Data port";
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label7.Location = new System.Drawing.Point(3, 47);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(130, 13);
            this.label7.Text = "Message port";
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label6.Location = new System.Drawing.Point(3, 20);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(130, 13);
            this.label6.Text = "MediaPortal IP Address";
            // 
            // Settings_IPAddress
            // 
            this.Settings_IPAddress.Location = new System.Drawing.Point(137, 12);
            this.Settings_IPAddress.Name = "Settings_IPAddress";
            this.Settings_IPAddress.Size = new System.Drawing.Size(100, 21);
            this.Settings_IPAddress.TabIndex = 58;
            // 
            // tabPageMusicSelection
            // 
            this.tabPageMusicSelection.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.tabPageMusicSelection.Controls.Add(this.buttonSelect);
            this.tabPageMusicSelection.Controls.Add(this.buttonMoreEntries);
            this.tabPageMusicSelection.Controls.Add(this.ITEMSINLIST);
            this.tabPageMusicSelection.Controls.Add(this.LISTBOX);
            this.tabPageMusicSelection.Controls.Add(this.ALBUMLISTBUTTON);
            this.tabPageMusicSelection.Controls.Add(this.ARTISTLISTBUTTON);
            this.tabPageMusicSelection.Controls.Add(this.PLAYLISTBUTTON);
            this.tabPageMusicSelection.Controls.Add(this.GENREBUTTON);
            this.tabPageMusicSelection.Controls.Add(this.DIRECTORYLISTBUTTON);
            this.tabPageMusicSelection.Controls.Add(this.NOWPLAYINGBUTTON);
            this.tabPageMusicSelection.Location = new System.Drawing.Point(0, 0);
            this.tabPageMusicSelection.Name = "tabPageMusicSelection";
            this.tabPageMusicSelection.Size = new System.Drawing.Size(240, 242);
            this.tabPageMusicSelection.Text = "Music Selection";
            // 
            // buttonSelect
            // 
            this.buttonSelect.BackColor = System.Drawing.Color.Green;
            this.buttonSelect.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.buttonSelect.ForeColor = System.Drawing.Color.Yellow;
            this.buttonSelect.Location = new System.Drawing.Point(59, 210);
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Size = new System.Drawing.Size(60, 30);
            this.buttonSelect.TabIndex = 40;
            this.buttonSelect.Text = "Select";
            this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
            // 
            // buttonMoreEntries
            // 
            this.buttonMoreEntries.BackColor = System.Drawing.Color.Green;
            this.buttonMoreEntries.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.buttonMoreEntries.ForeColor = System.Drawing.Color.Yellow;
            this.buttonMoreEntries.Location = new System.Drawing.Point(177, 210);
            this.buttonMoreEntries.Name = "buttonMoreEntries";
            this.buttonMoreEntries.Size = new System.Drawing.Size(60, 30);
            this.buttonMoreEntries.TabIndex = 38;
            this.buttonMoreEntries.Text = "Get More";
            this.buttonMoreEntries.Click += new System.EventHandler(this.buttonMoreEntries_Click);
            // 
            // ITEMSINLIST
            // 
            this.ITEMSINLIST.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.ITEMSINLIST.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.ITEMSINLIST.Location = new System.Drawing.Point(8, 191);
            this.ITEMSINLIST.Name = "ITEMSINLIST";
            this.ITEMSINLIST.Size = new System.Drawing.Size(163, 14);
            this.ITEMSINLIST.Text = "(0/0)";
            this.ITEMSINLIST.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // LISTBOX
            // 
            this.LISTBOX.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.LISTBOX.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.LISTBOX.ForeColor = System.Drawing.Color.Yellow;
            this.LISTBOX.Location = new System.Drawing.Point(3, 3);
            this.LISTBOX.Name = "LISTBOX";
            this.LISTBOX.Size = new System.Drawing.Size(168, 184);
            this.LISTBOX.TabIndex = 37;
            this.LISTBOX.SelectedIndexChanged += new System.EventHandler(this.LISTBOX_SelectedIndexChanged);
            // 
            // ALBUMLISTBUTTON
            // 
            this.ALBUMLISTBUTTON.BackColor = System.Drawing.Color.Gray;
            this.ALBUMLISTBUTTON.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.ALBUMLISTBUTTON.ForeColor = System.Drawing.Color.Yellow;
            this.ALBUMLISTBUTTON.Location = new System.Drawing.Point(177, 69);
            this.ALBUMLISTBUTTON.Name = "ALBUMLISTBUTTON";
            this.ALBUMLISTBUTTON.Size = new System.Drawing.Size(60, 30);
            this.ALBUMLISTBUTTON.TabIndex = 36;
            this.ALBUMLISTBUTTON.Text = "Album";
            this.ALBUMLISTBUTTON.Click += new System.EventHandler(this.ALBUMLISTBUTTON_Click);
            // 
            // ARTISTLISTBUTTON
            // 
            this.ARTISTLISTBUTTON.BackColor = System.Drawing.Color.Gray;
            this.ARTISTLISTBUTTON.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.ARTISTLISTBUTTON.ForeColor = System.Drawing.Color.Yellow;
            this.ARTISTLISTBUTTON.Location = new System.Drawing.Point(177, 102);
            this.ARTISTLISTBUTTON.Name = "ARTISTLISTBUTTON";
            this.ARTISTLISTBUTTON.Size = new System.Drawing.Size(60, 30);
            this.ARTISTLISTBUTTON.TabIndex = 35;
            this.ARTISTLISTBUTTON.Text = "Artist";
            this.ARTISTLISTBUTTON.Click += new System.EventHandler(this.ARTISTLISTBUTTON_Click);
            // 
            // PLAYLISTBUTTON
            // 
            this.PLAYLISTBUTTON.BackColor = System.Drawing.Color.Gray;
            this.PLAYLISTBUTTON.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.PLAYLISTBUTTON.ForeColor = System.Drawing.Color.Yellow;
            this.PLAYLISTBUTTON.Location = new System.Drawing.Point(177, 135);
            this.PLAYLISTBUTTON.Name = "PLAYLISTBUTTON";
            this.PLAYLISTBUTTON.Size = new System.Drawing.Size(60, 30);
            this.PLAYLISTBUTTON.TabIndex = 34;
            this.PLAYLISTBUTTON.Text = "Playlist";
            this.PLAYLISTBUTTON.Click += new System.EventHandler(this.PLAYLISTBUTTON_Click);
            // 
            // GENREBUTTON
            // 
            this.GENREBUTTON.BackColor = System.Drawing.Color.Gray;
            this.GENREBUTTON.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.GENREBUTTON.ForeColor = System.Drawing.Color.Yellow;
            this.GENREBUTTON.Location = new System.Drawing.Point(177, 168);
            this.GENREBUTTON.Name = "GENREBUTTON";
            this.GENREBUTTON.Size = new System.Drawing.Size(60, 30);
            this.GENREBUTTON.TabIndex = 33;
            this.GENREBUTTON.Text = "Genre";
            this.GENREBUTTON.Click += new System.EventHandler(this.GENREBUTTON_Click);
            // 
            // DIRECTORYLISTBUTTON
            // 
            this.DIRECTORYLISTBUTTON.BackColor = System.Drawing.Color.Gray;
            this.DIRECTORYLISTBUTTON.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.DIRECTORYLISTBUTTON.ForeColor = System.Drawing.Color.Yellow;
            this.DIRECTORYLISTBUTTON.Location = new System.Drawing.Point(177, 36);
            this.DIRECTORYLISTBUTTON.Name = "DIRECTORYLISTBUTTON";
            this.DIRECTORYLISTBUTTON.Size = new System.Drawing.Size(60, 30);
            this.DIRECTORYLISTBUTTON.TabIndex = 32;
            this.DIRECTORYLISTBUTTON.Text = "Directory";
            this.DIRECTORYLISTBUTTON.Click += new System.EventHandler(this.DIRECTORYLISTBUTTON_Click);
            // 
            // NOWPLAYINGBUTTON
            // 
            this.NOWPLAYINGBUTTON.BackColor = System.Drawing.Color.Gray;
            this.NOWPLAYINGBUTTON.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.NOWPLAYINGBUTTON.ForeColor = System.Drawing.Color.Yellow;
            this.NOWPLAYINGBUTTON.Location = new System.Drawing.Point(177, 3);
            this.NOWPLAYINGBUTTON.Name = "NOWPLAYINGBUTTON";
            this.NOWPLAYINGBUTTON.Size = new System.Drawing.Size(60, 30);
            this.NOWPLAYINGBUTTON.TabIndex = 26;
            this.NOWPLAYINGBUTTON.Text = "Playing";
            this.NOWPLAYINGBUTTON.Click += new System.EventHandler(this.NOWPLAYINGBUTTON_Click);
            // 
            // tabPageNowPlaying
            // 
            this.tabPageNowPlaying.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.tabPageNowPlaying.Controls.Add(this.pictureBoxNEXT);
            this.tabPageNowPlaying.Controls.Add(this.pictureBoxPREV);
            this.tabPageNowPlaying.Controls.Add(this.pictureBoxFFWD);
            this.tabPageNowPlaying.Controls.Add(this.pictureBoxRWD);
            this.tabPageNowPlaying.Controls.Add(this.pictureBoxPAUSE);
            this.tabPageNowPlaying.Controls.Add(this.pictureBoxSTOP);
            this.tabPageNowPlaying.Controls.Add(this.PLAYERSTATUS);
            this.tabPageNowPlaying.Controls.Add(this.LABELTIMEELAPSED);
            this.tabPageNowPlaying.Controls.Add(this.panel1);
            this.tabPageNowPlaying.Controls.Add(this.panel2);
            this.tabPageNowPlaying.Controls.Add(this.LABELALBUM);
            this.tabPageNowPlaying.Controls.Add(this.LABELARTIST);
            this.tabPageNowPlaying.Controls.Add(this.LABELTITLE);
            this.tabPageNowPlaying.Controls.Add(this.label4);
            this.tabPageNowPlaying.Controls.Add(this.label3);
            this.tabPageNowPlaying.Controls.Add(this.label2);
            this.tabPageNowPlaying.Controls.Add(this.label1);
            this.tabPageNowPlaying.Controls.Add(this.LABELDURATION);
            this.tabPageNowPlaying.Location = new System.Drawing.Point(0, 0);
            this.tabPageNowPlaying.Name = "tabPageNowPlaying";
            this.tabPageNowPlaying.Size = new System.Drawing.Size(240, 242);
            this.tabPageNowPlaying.Text = "Now Playing";
            // 
            // pictureBoxNEXT
            // 
            this.pictureBoxNEXT.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxNEXT.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxNEXT.Image")));
            this.pictureBoxNEXT.Location = new System.Drawing.Point(198, 64);
            this.pictureBoxNEXT.Name = "pictureBoxNEXT";
            this.pictureBoxNEXT.Size = new System.Drawing.Size(39, 39);
            this.pictureBoxNEXT.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxNEXT.Click += new System.EventHandler(this.pictureBoxNEXT_Click);
            // 
            // pictureBoxPREV
            // 
            this.pictureBoxPREV.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.pictureBoxPREV.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxPREV.Image")));
            this.pictureBoxPREV.Location = new System.Drawing.Point(145, 64);
            this.pictureBoxPREV.Name = "pictureBoxPREV";
            this.pictureBoxPREV.Size = new System.Drawing.Size(39, 39);
            this.pictureBoxPREV.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxPREV.Click += new System.EventHandler(this.pictureBoxPREV_Click);
            // 
            // pictureBoxFFWD
            // 
            this.pictureBoxFFWD.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxFFWD.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxFFWD.Image")));
            this.pictureBoxFFWD.Location = new System.Drawing.Point(198, 112);
            this.pictureBoxFFWD.Name = "pictureBoxFFWD";
            this.pictureBoxFFWD.Size = new System.Drawing.Size(39, 39);
            this.pictureBoxFFWD.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxFFWD.Click += new System.EventHandler(this.pictureBoxFFWD_Click);
            // 
            // pictureBoxRWD
            // 
            this.pictureBoxRWD.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.pictureBoxRWD.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxRWD.Image")));
            this.pictureBoxRWD.Location = new System.Drawing.Point(145, 112);
            this.pictureBoxRWD.Name = "pictureBoxRWD";
            this.pictureBoxRWD.Size = new System.Drawing.Size(39, 39);
            this.pictureBoxRWD.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxRWD.Click += new System.EventHandler(this.pictureBoxRWD_Click);
            // 
            // pictureBoxPAUSE
            // 
            this.pictureBoxPAUSE.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.pictureBoxPAUSE.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxPAUSE.Image")));
            this.pictureBoxPAUSE.Location = new System.Drawing.Point(198, 16);
            this.pictureBoxPAUSE.Name = "pictureBoxPAUSE";
            this.pictureBoxPAUSE.Size = new System.Drawing.Size(39, 39);
            this.pictureBoxPAUSE.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxPAUSE.Click += new System.EventHandler(this.pictureBoxPAUSE_Click);
            // 
            // pictureBoxSTOP
            // 
            this.pictureBoxSTOP.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.pictureBoxSTOP.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxSTOP.Image")));
            this.pictureBoxSTOP.Location = new System.Drawing.Point(145, 16);
            this.pictureBoxSTOP.Name = "pictureBoxSTOP";
            this.pictureBoxSTOP.Size = new System.Drawing.Size(39, 39);
            this.pictureBoxSTOP.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxSTOP.Click += new System.EventHandler(this.pictureBoxSTOP_Click);
            // 
            // PLAYERSTATUS
            // 
            this.PLAYERSTATUS.BackColor = System.Drawing.Color.Blue;
            this.PLAYERSTATUS.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.PLAYERSTATUS.ForeColor = System.Drawing.Color.Yellow;
            this.PLAYERSTATUS.Location = new System.Drawing.Point(1, 1);
            this.PLAYERSTATUS.Name = "PLAYERSTATUS";
            this.PLAYERSTATUS.Size = new System.Drawing.Size(92, 14);
            this.PLAYERSTATUS.Text = "STOPPED";
            // 
            // LABELTIMEELAPSED
            // 
            this.LABELTIMEELAPSED.BackColor = System.Drawing.Color.Blue;
            this.LABELTIMEELAPSED.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.LABELTIMEELAPSED.ForeColor = System.Drawing.Color.Yellow;
            this.LABELTIMEELAPSED.Location = new System.Drawing.Point(88, 1);
            this.LABELTIMEELAPSED.Name = "LABELTIMEELAPSED";
            this.LABELTIMEELAPSED.Size = new System.Drawing.Size(50, 14);
            this.LABELTIMEELAPSED.Text = "00:00";
            this.LABELTIMEELAPSED.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Blue;
            this.panel1.Controls.Add(this.PROGRESBAR);
            this.panel1.Location = new System.Drawing.Point(1, 151);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(137, 19);
            // 
            // PROGRESBAR
            // 
            this.PROGRESBAR.Location = new System.Drawing.Point(2, 4);
            this.PROGRESBAR.Name = "PROGRESBAR";
            this.PROGRESBAR.Size = new System.Drawing.Size(133, 10);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Blue;
            this.panel2.Controls.Add(this.ALBUMART);
            this.panel2.Location = new System.Drawing.Point(1, 15);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(137, 137);
            this.panel2.Tag = "0";
            // 
            // ALBUMART
            // 
            this.ALBUMART.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.ALBUMART.Image = ((System.Drawing.Image)(resources.GetObject("ALBUMART.Image")));
            this.ALBUMART.Location = new System.Drawing.Point(1, 1);
            this.ALBUMART.Name = "ALBUMART";
            this.ALBUMART.Size = new System.Drawing.Size(135, 135);
            this.ALBUMART.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ALBUMART.Click += new System.EventHandler(this.ALBUMART_Click);
            // 
            // LABELALBUM
            // 
            this.LABELALBUM.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.LABELALBUM.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.LABELALBUM.ForeColor = System.Drawing.Color.Black;
            this.LABELALBUM.Location = new System.Drawing.Point(53, 220);
            this.LABELALBUM.Name = "LABELALBUM";
            this.LABELALBUM.Size = new System.Drawing.Size(180, 13);
            this.LABELALBUM.Text = "-";
            // 
            // LABELARTIST
            // 
            this.LABELARTIST.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.LABELARTIST.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.LABELARTIST.ForeColor = System.Drawing.Color.Black;
            this.LABELARTIST.Location = new System.Drawing.Point(53, 205);
            this.LABELARTIST.Name = "LABELARTIST";
            this.LABELARTIST.Size = new System.Drawing.Size(180, 13);
            this.LABELARTIST.Text = "-";
            // 
            // LABELTITLE
            // 
            this.LABELTITLE.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.LABELTITLE.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.LABELTITLE.ForeColor = System.Drawing.Color.Black;
            this.LABELTITLE.Location = new System.Drawing.Point(53, 190);
            this.LABELTITLE.Name = "LABELTITLE";
            this.LABELTITLE.Size = new System.Drawing.Size(180, 13);
            this.LABELTITLE.Text = "-";
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.label4.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label4.Location = new System.Drawing.Point(1, 220);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(50, 13);
            this.label4.Text = "Album:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.label3.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label3.Location = new System.Drawing.Point(1, 205);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(50, 13);
            this.label3.Text = "Atrist:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.label2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(1, 190);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 13);
            this.label2.Text = "Title:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(1, 175);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 13);
            this.label1.Text = "Duration:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // LABELDURATION
            // 
            this.LABELDURATION.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.LABELDURATION.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.LABELDURATION.ForeColor = System.Drawing.Color.Black;
            this.LABELDURATION.Location = new System.Drawing.Point(53, 175);
            this.LABELDURATION.Name = "LABELDURATION";
            this.LABELDURATION.Size = new System.Drawing.Size(180, 13);
            this.LABELDURATION.Text = "-";
            // 
            // tabControlResources
            // 
            this.tabControlResources.Controls.Add(this.tabPageNowPlaying);
            this.tabControlResources.Controls.Add(this.tabPageMusicSelection);
            this.tabControlResources.Controls.Add(this.tabPageAbout);
            this.tabControlResources.Controls.Add(this.tabPageSetup);
            this.tabControlResources.Location = new System.Drawing.Point(0, 0);
            this.tabControlResources.Name = "tabControlResources";
            this.tabControlResources.SelectedIndex = 0;
            this.tabControlResources.Size = new System.Drawing.Size(240, 265);
            this.tabControlResources.TabIndex = 2;
            this.tabControlResources.SelectedIndexChanged += new System.EventHandler(this.tabControlResources_SelectedIndexChanged);
            // 
            // tabPageAbout
            // 
            this.tabPageAbout.BackColor = System.Drawing.Color.Black;
            this.tabPageAbout.Controls.Add(this.pictureBox1);
            this.tabPageAbout.Controls.Add(this.label14);
            this.tabPageAbout.Controls.Add(this.label13);
            this.tabPageAbout.Controls.Add(this.label12);
            this.tabPageAbout.Controls.Add(this.label5);
            this.tabPageAbout.Controls.Add(this.DEFAULTALBUMCOVER);
            this.tabPageAbout.Location = new System.Drawing.Point(0, 0);
            this.tabPageAbout.Name = "tabPageAbout";
            this.tabPageAbout.Size = new System.Drawing.Size(240, 242);
            this.tabPageAbout.Text = "About";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(62, 100);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(117, 82);
            // 
            // label14
            // 
            this.label14.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.label14.ForeColor = System.Drawing.Color.Yellow;
            this.label14.Location = new System.Drawing.Point(10, 209);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(221, 16);
            this.label14.Text = "2009 Sample Author";
            this.label14.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label13
            // 
            this.label13.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.label13.ForeColor = System.Drawing.Color.Yellow;
            this.label13.Location = new System.Drawing.Point(10, 190);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(221, 16);
            this.label13.Text = "Version 1.0";
            this.label13.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label12
            // 
            this.label12.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.label12.ForeColor = System.Drawing.Color.Yellow;
            this.label12.Location = new System.Drawing.Point(10, 63);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(221, 27);
            this.label12.Text = "Mobile Client";
            this.label12.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Tahoma", 22F, System.Drawing.FontStyle.Bold);
            this.label5.ForeColor = System.Drawing.Color.Yellow;
            this.label5.Location = new System.Drawing.Point(10, 29);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(221, 47);
            this.label5.Text = "MPProntoPro";
            this.label5.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // DEFAULTALBUMCOVER
            // 
            this.DEFAULTALBUMCOVER.Image = ((System.Drawing.Image)(resources.GetObject("DEFAULTALBUMCOVER.Image")));
            this.DEFAULTALBUMCOVER.Location = new System.Drawing.Point(12, 3);
            this.DEFAULTALBUMCOVER.Name = "DEFAULTALBUMCOVER";
            this.DEFAULTALBUMCOVER.Size = new System.Drawing.Size(135, 135);
            this.DEFAULTALBUMCOVER.Visible = false;
            // 
            // WAITICONPLACEHOLDER
            // 
            this.WAITICONPLACEHOLDER.BackColor = System.Drawing.Color.Blue;
            this.WAITICONPLACEHOLDER.ForeColor = System.Drawing.Color.Yellow;
            this.WAITICONPLACEHOLDER.Location = new System.Drawing.Point(61, 109);
            this.WAITICONPLACEHOLDER.Name = "WAITICONPLACEHOLDER";
            this.WAITICONPLACEHOLDER.Size = new System.Drawing.Size(118, 50);
            this.WAITICONPLACEHOLDER.TabIndex = 48;
            this.WAITICONPLACEHOLDER.Text = "Connecting";
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // menuItem1
            // 
            this.menuItem1.MenuItems.Add(this.menuItemSleep);
            this.menuItem1.MenuItems.Add(this.menuItemVolumeUp);
            this.menuItem1.MenuItems.Add(this.menuItemVolumeDown);
            this.menuItem1.Text = "MediaPortal";
            // 
            // menuItemSleep
            // 
            this.menuItemSleep.Text = "Sleep";
            this.menuItemSleep.Click += new System.EventHandler(this.menuItemSleep_Click);
            // 
            // menuItemVolumeUp
            // 
            this.menuItemVolumeUp.Text = "Volume Up";
            this.menuItemVolumeUp.Click += new System.EventHandler(this.menuItemVolumeUp_Click);
            // 
            // menuItemVolumeDown
            // 
            this.menuItemVolumeDown.Text = "Volume Down";
            this.menuItemVolumeDown.Click += new System.EventHandler(this.menuItemVolumeDown_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.MenuItems.Add(this.menuItemForceReconnect);
            this.menuItem2.MenuItems.Add(this.menuItemQuit);
            this.menuItem2.Text = "Client";
            // 
            // menuItemForceReconnect
            // 
            this.menuItemForceReconnect.Text = "Force Reconnect";
            this.menuItemForceReconnect.Click += new System.EventHandler(this.menuItemForceReconnect_Click);
            // 
            // menuItemQuit
            // 
            this.menuItemQuit.Text = "Quit";
            this.menuItemQuit.Click += new System.EventHandler(this.menuItemQuit_Click);
            // 
            // DIALOGPLEASEWAIT
            // 
            this.DIALOGPLEASEWAIT.BackColor = System.Drawing.Color.Blue;
            this.DIALOGPLEASEWAIT.ForeColor = System.Drawing.Color.Yellow;
            this.DIALOGPLEASEWAIT.Location = new System.Drawing.Point(52, 106);
            this.DIALOGPLEASEWAIT.Name = "DIALOGPLEASEWAIT";
            this.DIALOGPLEASEWAIT.Size = new System.Drawing.Size(137, 57);
            this.DIALOGPLEASEWAIT.TabIndex = 51;
            this.DIALOGPLEASEWAIT.Text = "Please Wait....";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.DIALOGPLEASEWAIT);
            this.Controls.Add(this.WAITICONPLACEHOLDER);
            this.Controls.Add(this.tabControlResources);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "MainForm";
            this.Text = "MPProntoPro";
            this.Deactivate += new System.EventHandler(this.MainForm_Deactivate);
            this.Closed += new System.EventHandler(this.MainForm_Closed);
            this.Activated += new System.EventHandler(this.MainForm_Activated);
            this.tabPageSetup.ResumeLayout(false);
            this.tabPageMusicSelection.ResumeLayout(false);
            this.tabPageNowPlaying.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.tabControlResources.ResumeLayout(false);
            this.tabPageAbout.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion


        /// <summary>
        /// The fields are static, so they are shared by every MainForm; each new form replaces them
        /// with its own instances.
        /// </summary>
        static ProntoScriptFunctions _pronto;
        static PowerManager _powermanager; 
        /// <summary>
        /// Holds the previous tab index so the tab-change handler can tell when the user leaves
        /// Setup (index 3). It starts at 0 to match the tab control's initial SelectedIndex.
        /// </summary>
        private static int _lasttabControlIndex = 0; 
 
        /// <summary>
        /// Creates the window of every control, hidden ones too, on this thread, so that the
        /// updates the socket threads marshal with Invoke run on it.
        /// </summary>
        private static void CreateHandles(Control control)
        {
            // The value is not used; reading Handle is what forces the native window to exist. The
            // recursion reaches nested children too, such as ALBUMART inside panel2 and PROGRESBAR
            // inside panel1.
            IntPtr handle = control.Handle;
            foreach (Control child in control.Controls)
                CreateHandles(child);
        }

        public void ResetLCDTimeOutTimer() 
        { 
        } 
 
     /// <summary>
     /// Hooked to both the transition and the resume events, so one wake can run it twice; each run
     /// only pings the server and forces the backlight on again.
     /// </summary>
     public void OnResume(object sender, System.EventArgs e) 
     { 
         _pronto.XMLSendPingAlive(); 
         ResetLCDTimeOutTimer(); 
         _powermanager.ScreenBacklightAlwaysOn = true; 
     } 

        public MainForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Must run after InitializeComponent, so the controls exist, and before
            // ProntoScriptFunctions is created and started, so every window already belongs to the
            // UI thread.
            CreateHandles(this);
            _pronto = new ProntoScriptFunctions(this);

            _powermanager = new PowerManager(); 
            // Hooked only after _pronto is assigned, because OnResume dereferences it.
            _powermanager.PowerStateTransition += new EventHandler(OnResume); 
            _powermanager.PowerStateResume += new EventHandler(OnResume); 
            _powermanager.ScreenBacklightAlwaysOn = true; 

            
             // The connection is started last, once the UI, the handles and the power handling are
             // all in place.
             _pronto.Start();
        }

        //******************************************************************************
        //************ FUNCTION BUTTON **************
        //******************************************************************************
        private void NOWPLAYINGBUTTON_Click(object sender, System.EventArgs e)
        {
          ResetLCDTimeOutTimer();
          // Every list button follows the same pattern: toggle its highlight key, then request
          // that list. For the directory, album and artist buttons the key string differs from the
          // control name, so a changed key has to match what ToggleFunctionButton receives, not
          // the field name.
          _pronto.ToggleFunctionButton("NOWPLAYINGBUTTON");
          _pronto.XMLSendRequestConsoleList();
        }

        private void DIRECTORYLISTBUTTON_Click(object sender, System.EventArgs e)
        {
          ResetLCDTimeOutTimer();
          _pronto.ToggleFunctionButton("DIRECTORYBUTTON");
          _pronto.XMLSendRequestDirectortList();
        }

        private void ALBUMLISTBUTTON_Click(object sender, System.EventArgs e)
        {
          ResetLCDTimeOutTimer();
          _pronto.ToggleFunctionButton("ALBUMBUTTON");
          _pronto.XMLSendRequestAlbumList();
        }

        private void ARTISTLISTBUTTON_Click(object sender, System.EventArgs e)
        {
          ResetLCDTimeOutTimer();
          _pronto.ToggleFunctionButton("ARTISTBUTTON");
          _pronto.XMLSendRequestArtistList();
        }

        private void PLAYLISTBUTTON_Click(object sender, System.EventArgs e)
        {
          ResetLCDTimeOutTimer();
          _pronto.ToggleFunctionButton("PLAYLISTBUTTON");
          _pronto.XMLSendRequestPlaylistList();
        }

        private void GENREBUTTON_Click(object sender, System.EventArgs e)
        {
          ResetLCDTimeOutTimer();
          _pronto.ToggleFunctionButton("GENREBUTTON");
          _pronto.XMLSendRequestGenreList();
        }

        private void buttonMoreEntries_Click(object sender, System.EventArgs e)
        {
          ResetLCDTimeOutTimer();
          // Takes no list type; it passes only the literal "moreentries" and leaves paging to
          // ProntoScriptFunctions.
          _pronto.GetListBox("moreentries");
        }

        private void buttonSelect_Click(object sender, System.EventArgs e)
        {
         ResetLCDTimeOutTimer();
          // SelectedIndex is -1 when nothing is selected, so the guard stops -1 from being sent.
          // The list position itself is sent as the file index.
          if(LISTBOX.SelectedIndex>=0) { _pronto.XMLSendPlayFile(LISTBOX.SelectedIndex); } 
       }

        private void LISTBOX_SelectedIndexChanged(object sender, System.EventArgs e)
        {
          ResetLCDTimeOutTimer();
          // A new selection already sends a play request, so tapping an item starts it at once;
          // Select only re-sends the current selection.
          if(LISTBOX.SelectedIndex>=0) { _pronto.XMLSendPlayFile(LISTBOX.SelectedIndex); } 
        }

        private void ALBUMART_Click(object sender, System.EventArgs e)
        {
          ResetLCDTimeOutTimer();
          // Tapping the album art sends the same "pause" action as the pause picture box.
          _pronto.XMLSendAction("pause");
        }

        private void MainForm_Closed(object sender, System.EventArgs e)
       { 
         // Unhooks the power events so OnResume no longer fires after the window has closed.
         _powermanager.DisableEvents(); 
       }

        private void pictureBoxPAUSE_Click(object sender, System.EventArgs e)
        {
            ResetLCDTimeOutTimer();
            _pronto.XMLSendAction("pause");
        }

        private void pictureBoxSTOP_Click(object sender, System.EventArgs e)
        {
            ResetLCDTimeOutTimer();
            _pronto.XMLSendAction("stop");
  }

        private void pictureBoxPREV_Click(object sender, System.EventArgs e)
        {
            ResetLCDTimeOutTimer();
            _pronto.XMLSendAction("prev");
        }

        private void pictureBoxNEXT_Click(object sender, System.EventArgs e)
        {
            ResetLCDTimeOutTimer();
            _pronto.XMLSendAction("next");
        }

        private void pictureBoxRWD_Click(object sender, System.EventArgs e)
        {
            ResetLCDTimeOutTimer();
            _pronto.XMLSendAction("rew");
        }

        private void pictureBoxFFWD_Click(object sender, System.EventArgs e)
        {
            ResetLCDTimeOutTimer();
            _pronto.XMLSendAction("fwd");
        }

        private void buttonReconnect_Click_1(object sender, System.EventArgs e)
        {
         ResetLCDTimeOutTimer();
         _pronto._CloseConnection_();
         _pronto.Reconnect();
        }

       private void buttonSaveSettings_Click(object sender, System.EventArgs e)
        {
        ResetLCDTimeOutTimer();
        int value;
        // The IP text is stored exactly as typed, while the numeric fields below go through
        // TryParse.
        Settings._MediaPortalIP_ = Settings_IPAddress.Text;
        // Empty or non-numeric text, or a value outside the int range, keeps that setting's
        // current value; the other settings are still taken and saved.
        Settings._MessagePort_ = int.TryParse(Settings_MessagePort.Text, out value) ? value : Settings._MessagePort_;
        Settings._DataPort_ = int.TryParse(Settings_DataPort.Text, out value) ? value : Settings._DataPort_;
        Settings._EntriesAtOne_ = int.TryParse(Settings_EntriesAtOnce.Text, out value) ? value : Settings._EntriesAtOne_;
        Settings._CacheBuffers_ = int.TryParse(Settings_CacheBuffers.Text, out value) ? value : Settings._CacheBuffers_;
        // The display-timeout box is hidden but still parsed and saved. For example, if the data
        // port reads "abc" while the stored value is 6907, 6907 is kept.
        Settings._DisplayTimeOut_ = int.TryParse(Settings_DisplayTimeout.Text, out value) ? value : Settings._DisplayTimeOut_;
        Settings._DownloadAlbumArt_ = Settings_DownloadAbumArt.Checked;
        // Persists only after every field has been assigned, so one save writes the whole set.
        Settings.Save();
         }

        private void tabControlResources_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ResetLCDTimeOutTimer();
            int i = tabControlResources.SelectedIndex; 
            // Index 3 is Setup, because the tabs are added in the order Now Playing, Music
            // Selection, About, Setup. Reconnecting is disabled before the connection closes,
            // which keeps it down while the settings are edited.
            if (i == 3) 
            { 
                _pronto.AllowReconnect(false); 
                _pronto._CloseConnection_();
                // show the settings 
                DIALOGPLEASEWAIT.Visible = false; 
                // The overlays sit above the tab control, so they are hidden here or they would
                // cover the setup fields.
                WAITICONPLACEHOLDER.Visible = false; 
                // The fields are reloaded from Settings each time Setup is entered, so edits that
                // were never saved are lost after leaving and coming back.
                Settings_IPAddress.Text = Settings._MediaPortalIP_; 
                Settings_MessagePort.Text = Settings._MessagePort_.ToString(); 
                Settings_DataPort.Text = Settings._DataPort_.ToString(); 
                Settings_EntriesAtOnce.Text = Settings._EntriesAtOne_.ToString(); 
                Settings_CacheBuffers.Text = Settings._CacheBuffers_.ToString(); 
                Settings_DisplayTimeout.Text = Settings._DisplayTimeOut_.ToString(); 
                Settings_DownloadAbumArt.Checked = Settings._DownloadAlbumArt_; 
            } 
            else if (_lasttabControlIndex == 3) 
            { 
                // back showing from the settings 
                _pronto.AllowReconnect(true); 
                // Runs only when the user leaves Setup; switching between the other tabs leaves
                // the connection alone.
                _pronto._CloseConnection_(); 
                _pronto.Reconnect(); 
 
            } 
            // Recorded after both branches. For example, going from tab 3 to tab 0 reconnects and
            // stores 0, and a later move from 0 to 1 does nothing.
            _lasttabControlIndex = tabControlResources.SelectedIndex; 
        }

        private void buttonDefaultSettings_Click(object sender, System.EventArgs e)
        {
        ResetLCDTimeOutTimer();
        // Defaults only fill the form fields; nothing is stored until Save Settings is pressed.
        Settings_IPAddress.Text = "127.0.0.1";
        Settings_MessagePort.Text = "6906";
        Settings_DataPort.Text = "6907";
        Settings_EntriesAtOnce.Text = "150";
        Settings_CacheBuffers.Text = "10";
        Settings_DisplayTimeout.Text = "300";
        Settings_DownloadAbumArt.Checked = true;
        }

        private void menuItemVolumeDown_Click(object sender, System.EventArgs e)
        {
            ResetLCDTimeOutTimer();
            _pronto.XMLSendAction("vol-");
        }

        private void menuItemVolumeUp_Click(object sender, System.EventArgs e)
        {
            ResetLCDTimeOutTimer();
            _pronto.XMLSendAction("vol+");
        }

        private void menuItemSleep_Click(object sender, System.EventArgs e)
        {
            ResetLCDTimeOutTimer();
            _pronto.XMLSendRequestGotoSleep();
        }

        private void menuItemQuit_Click(object sender, System.EventArgs e)
        {
            // Reconnecting is disabled before the close, then the power events are unhooked, and
            // only then does the application exit.
            _pronto.AllowReconnect(false);
            _pronto._CloseConnection_();
            _powermanager.DisableEvents();
            Application.Exit();  
        }

        private void menuItemForceReconnect_Click(object sender, System.EventArgs e)
        {
            ResetLCDTimeOutTimer();
            // The connection is closed before Reconnect; AllowReconnect is not changed here.
            _pronto._CloseConnection_();
            _pronto.Reconnect();
        }

        private void MainForm_Deactivate(object sender, System.EventArgs e)
        {
            // The backlight is forced on only while the form is in the foreground and is released
            // as soon as another window takes over.
            _powermanager.ScreenBacklightAlwaysOn = false;
        }

        private void MainForm_Activated(object sender, System.EventArgs e)
        {
            _powermanager.ScreenBacklightAlwaysOn = true;
        }

    }// End form class 
} // end namespace wm6client 
