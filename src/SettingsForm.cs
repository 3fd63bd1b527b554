/*
 * A settings dialog that shows keyboard type, keyboard size, a preset Remember PIN choice and
 * logging from Program.Config as radio buttons, and on OK writes back only the values that
 * changed. The cached fields hold what Load read, so each setter compares the radio state against
 * them before touching the config. The log-file buttons create the file if it is missing, then
 * start Explorer or Notepad on it. Ctrl+Alt+Shift+S opens the config ini file in Notepad. Load has
 * to run before OK, because it fills the cached fields the setters compare against.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace SecureStore.Manager
{
    public class SettingsForm : System.Windows.Forms.Form
    {
        private ApplicationForm _appForm = null;
        /// <summary>
        /// Cached config values; -1 means nothing has been read yet, and the setters treat them as
        /// the last value saved.
        /// </summary>
        private int _keyboardType = -1;
        private int _keyboardSize = -1;
        private int _logLevel = -1;
        private bool _rememberPinChecked = false;

        public SettingsForm()
        {
            InitializeComponent();
        }

        #region Windows Forms Designer generated code
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPagePIN;
        private System.Windows.Forms.TabPage tabPageLog;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.RadioButton vkeyVirtual;
        private System.Windows.Forms.RadioButton vkeyHardware;
        private System.Windows.Forms.RadioButton vkeyRandomVirtual;
        private System.Windows.Forms.GroupBox keyboardGroup;
        private System.Windows.Forms.Label saveInfo;
        private System.Windows.Forms.GroupBox loggingGroup;
        private System.Windows.Forms.RadioButton logDisable;
        private System.Windows.Forms.RadioButton logEnable;
        private System.Windows.Forms.GroupBox logFileGroup;
        private System.Windows.Forms.TextBox logFile;
        private System.Windows.Forms.Button openLogFile;
        private System.Windows.Forms.Button openLogFileFolder;
        private System.Windows.Forms.Button clearLogFile;
        private System.Windows.Forms.GroupBox keyboardSizeGroup;
        private System.Windows.Forms.RadioButton vkeySmall;
        private System.Windows.Forms.RadioButton vkeyMedium;
        private System.Windows.Forms.RadioButton vkeyLarge;
        private System.Windows.Forms.TabPage tabPagePresetRememberPIN;
        private System.Windows.Forms.GroupBox presetRememberPinGroup;
        private System.Windows.Forms.RadioButton presetRememberPinDisable;
        private System.Windows.Forms.RadioButton presetRememberPinEnable;
        #endregion

        #region Load, Settings, Exit

        private void SettingsForm_Load(object sender, EventArgs e)
        {
            _appForm = (ApplicationForm)Owner;
            _keyboardType = Program.Config.KeyboardType;
            // Codes 0, 1 and 2 match those SetKeyboardType writes. Any other stored code leaves
            // all three radios unchecked, so SetKeyboardType gets -1 and leaves the config alone.
            if (_keyboardType == 0)
            {
                vkeyHardware.Checked = true;
            }
            else if (_keyboardType == 1)
            {
                vkeyVirtual.Checked = true;
            }
            else if (_keyboardType == 2)
            {
                vkeyRandomVirtual.Checked = true;
            }

            _keyboardSize = Program.Config.KeyboardSize;
            if (_keyboardSize == 0)
            {
                vkeySmall.Checked = true;
            }
            else if (_keyboardSize == 1)
            {
                vkeyMedium.Checked = true;
            }
            else if (_keyboardSize == 2)
            {
                vkeyLarge.Checked = true;
            }

            _rememberPinChecked = Program.Config.RememberPinChecked;
            if (!_rememberPinChecked)
            {
                presetRememberPinDisable.Checked = true;
            }
            else
            {
                presetRememberPinEnable.Checked = true;
            }
            // Attached only after the initial Checked assignment, so that loading an enabled
            // preset does not raise the confirmation box. The designer does not wire this handler.
            presetRememberPinEnable.CheckedChanged += new EventHandler(presetRememberPin_CheckedChanged);

            _logLevel = Program.Config.LogLevel;
            // Any nonzero stored level checks logEnable; for example, a stored 2 shows as enabled.
            if (_logLevel == 0)
            {
                logDisable.Checked = true;
            }
            else
            {
                logEnable.Checked = true;
            }

            logFile.Text = Program.Config.LogFile;

            Text = Texts.SettingsTitle;
            saveInfo.Text = Texts.SettingsSaveInfo;

            tabPagePIN.Text = Texts.TabPIN;
            keyboardGroup.Text = Texts.KeyboardType;
            vkeyHardware.Text = Texts.KeyboardHardware;
            vkeyVirtual.Text = Texts.KeyboardVirtual;
            vkeyRandomVirtual.Text = Texts.KeyboardRandomVirtual;
            // Needed for the case where no type radio was checked, because then
            // vkeyType_CheckedChanged never fired during Load. Any code above 0 enables the size
            // group, including an unknown one.
            keyboardSizeGroup.Enabled = (_keyboardType > 0);
            keyboardSizeGroup.Text = Texts.KeyboardSize;
            vkeySmall.Text = Texts.KeyboardSmall;
            vkeyMedium.Text = Texts.KeyboardMedium;
            vkeyLarge.Text = Texts.KeyboardLarge;
            tabPagePresetRememberPIN.Text = Texts.TabPresetRememberPin;
            presetRememberPinGroup.Text = Texts.PresetRememberPin;
            presetRememberPinEnable.Text = Texts.PresetRememberPinEnable;
            presetRememberPinDisable.Text = Texts.PresetRememberPinDisable;

            tabPageLog.Text = Texts.TabLog;
            loggingGroup.Text = Texts.Logging;
            logEnable.Text = Texts.LogEnable;
            logDisable.Text = Texts.LogDisable;
            logFileGroup.Text = Texts.LogFile;
            openLogFileFolder.Text = Texts.OpenLogFolder;
            clearLogFile.Text = Texts.ClearLog;
            openLogFile.Text = Texts.ViewLog;
            buttonOK.Text = Texts.Ok;
            buttonCancel.Text = Texts.Cancel;

            // This uses the same flag that makes buttonOK skip SetRememberPin, so a hidden tab
            // never writes its value.
            if (!Program.Config.PresetRememberPin)
            {
                tabControl1.Controls.Remove(tabPagePresetRememberPIN);
            }
        }

        // display settings
        private void vkeyType_CheckedChanged(object sender, System.EventArgs e)
        {
            // Wired to all three type radios and fires on both check and uncheck, so the size
            // group is enabled only while a virtual type is selected.
            keyboardSizeGroup.Enabled = !vkeyHardware.Checked;
        }

        /// <summary>
        /// Confirms turning the preset on; the default button is No. Unchecking
        /// presetRememberPinEnable fires this handler again, but Checked is then false, so no
        /// second prompt appears.
        /// </summary>
        private void presetRememberPin_CheckedChanged(object sender, EventArgs e)
        {
            if (presetRememberPinEnable.Checked == true)
            {
                if (MessageBox.Show(Texts.PresetRememberPinEnableMessage,
                    tabPagePresetRememberPIN.Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Information,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                {
                    presetRememberPinEnable.Checked = false;
                    presetRememberPinDisable.Checked = true;
                }
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // An exception from a setter is shown, the setters after it do not run, and the
            // dialog stays open.
            try
            {
                SetKeyboardType();
                SetKeyboardSize();
                if (Program.Config.PresetRememberPin)
                {
                    SetRememberPin();
                }
                SetLogLevel();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Setting DialogResult closes the modal dialog; Cancel closes through the DialogResult
            // set on buttonCancel in the designer. If an earlier try fails and OK is pressed
            // again, values already saved match their cache and are not written twice.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Maps hardware, virtual and random virtual to 0, 1 and 2, and writes only when a radio is
        /// checked and its code differs from the cached one.
        /// </summary>
        private void SetKeyboardType()
        {
            int value = -1;
            if (vkeyHardware.Checked)
            {
                value = 0;
            }
            else if (vkeyVirtual.Checked)
            {
                value = 1;
            }
            else if (vkeyRandomVirtual.Checked)
            {
                value = 2;
            }

            if (value != -1 && value != _keyboardType)
            {
                Program.Config.KeyboardType = value;
                _keyboardType = value;
            }
        }

        private void SetKeyboardSize()
        {
            int value = -1;
            if (vkeySmall.Checked)
            {
                value = 0;
            }
            else if (vkeyMedium.Checked)
            {
                value = 1;
            }
            else if (vkeyLarge.Checked)
            {
                value = 2;
            }

            if (value != -1 && value != _keyboardSize)
            {
                Program.Config.KeyboardSize = value;
                _keyboardSize = value;
            }
        }

        /// <summary>
        /// The unchecked state counts as false. Any change, on or off, also raises
        /// RememberPinEnable if it is not set already.
        /// </summary>
        private void SetRememberPin()
        {
            bool value = false;
            if (presetRememberPinEnable.Checked == true)
            {
                value = true;
            }

            if (value != _rememberPinChecked)
            {
                Program.Config.RememberPinChecked = value;
                _rememberPinChecked = value;
                if (!Program.Config.RememberPinEnable)
                {
                    // set flag to enable Remember PIN in next session
                    Program.Config.RememberPinEnable = true;
                }
            }
        }

        private void SetLogLevel()
        {
            // Example: stored 0 with Enable checked gives 4, and the test reads false != true, so
            // 4 is written. Stored 2 with Enable still checked reads false != false, so 2 is kept.
            int value = -1;
            if (logDisable.Checked)
            {
                // no log
                value = 0;
            }
            else if (logEnable.Checked)
            {
                // log level info
                value = 4;
            }

            // Any stored nonzero level shows as enabled, so it is kept unless logging is switched
            // off, and switching it on stores 4.
            if (value != -1 && (value == 0) != (_logLevel == 0))
            {
                Program.Config.LogLevel = value;
                _logLevel = value;
            }
        }

        /// <summary>
        /// Creates an empty log file when none exists, then opens its containing folder in
        /// Explorer. File creation fails if the folder itself is missing, and that error is shown
        /// like any other.
        /// </summary>
        private void openLogFileFolder_Click(object sender, EventArgs e)
        {
            try
            {
                if (!File.Exists(logFile.Text))
                {
                    File.Open(logFile.Text, FileMode.CreateNew).Close();
                }

                using (Process process = new Process())
                {
                    FileInfo info = new FileInfo(logFile.Text);
                    process.StartInfo.FileName = "explorer.exe";
                    // DirectoryName is the folder part of the log path, quoted so a path with
                    // spaces reaches Explorer as a single argument.
                    process.StartInfo.Arguments = QuoteArgument(info.DirectoryName);
                    process.StartInfo.UseShellExecute = false;
                    process.Start();
                    // WaitForInputIdle throws for a process without a message loop, and for an
                    // Explorer that handed the folder to a running one and exited, so that one is
                    // not waited on. Close releases only the handle and leaves Explorer running.
                    if (!process.HasExited)
                        process.WaitForInputIdle();
                    process.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Creates the log file if missing, then opens it in Notepad. WaitForInputIdle blocks until
        /// Notepad's window is ready to take input, and only then is the handle released.
        /// </summary>
        private void openLogFile_Click(object sender, EventArgs e)
        {
            try
            {
                if (!File.Exists(logFile.Text))
                {
                    File.Open(logFile.Text, System.IO.FileMode.CreateNew).Close();
                }

                using (Process process = new Process())
                {
                    process.StartInfo.FileName = "notepad.exe";
                    process.StartInfo.Arguments = QuoteArgument(logFile.Text);
                    process.StartInfo.UseShellExecute = false;
                    process.Start();
                    process.WaitForInputIdle();
                    process.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Truncate empties an existing log in place; a missing file is left missing rather than
        /// created.
        /// </summary>
        private void clearLogFile_Click(object sender, EventArgs e)
        {
            try
            {
                if (File.Exists(logFile.Text))
                {
                    File.Open(logFile.Text, FileMode.Truncate).Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Texts.ApplicationFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Strips every double quote and wraps the rest in quotes, so a path with spaces stays one
        /// argument. Example: C:\My Logs\a.log becomes "C:\My Logs\a.log". A null or empty path is
        /// returned as it is.
        /// </summary>
        private static string QuoteArgument(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            return "\"" + path.Replace("\"", string.Empty) + "\"";
        }

        #endregion Load, Settings, Exit

        #region Custom Settings

        /// <summary>
        /// Receives keys typed in any child control because the designer sets KeyPreview. Handled
        /// stops the keystroke from reaching the focused control.
        /// </summary>
        private void SettingsForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.S
                && e.Control && e.Alt && e.Shift)
            {
                e.Handled = true;
                OpenIniFile();
            }
        }

        /// <summary>
        /// Opens Program.Config.IniFile in Notepad. Unlike the log buttons, it ignores any failure
        /// without a message.
        /// </summary>
        private void OpenIniFile()
        {
            try
            {
                using (Process process = new Process())
                {
                    process.StartInfo.FileName = "notepad.exe";
                    process.StartInfo.Arguments = QuoteArgument(Program.Config.IniFile);
                    process.StartInfo.UseShellExecute = false;
                    process.Start();
                    process.WaitForInputIdle();
                    process.Close();
                }
            }
            catch
            {
            }
        }

        #endregion Custom Settings

        #region Designer Code

        /// <summary>
        /// Disposes the designer component container, if there is one, before the base form
        /// releases its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, positions them and sets tab order. The "???" texts are placeholders
        /// that Load replaces from Texts. This also wires the keyboard-type CheckedChanged handler,
        /// the button Click handlers, Load and KeyDown.
        /// </summary>
        private void InitializeComponent()
        {
            tabControl1 = new System.Windows.Forms.TabControl();
            tabPagePIN = new System.Windows.Forms.TabPage();
            keyboardSizeGroup = new System.Windows.Forms.GroupBox();
            vkeySmall = new System.Windows.Forms.RadioButton();
            vkeyMedium = new System.Windows.Forms.RadioButton();
            vkeyLarge = new System.Windows.Forms.RadioButton();
            keyboardGroup = new System.Windows.Forms.GroupBox();
            vkeyHardware = new System.Windows.Forms.RadioButton();
            vkeyVirtual = new System.Windows.Forms.RadioButton();
            vkeyRandomVirtual = new System.Windows.Forms.RadioButton();
            tabPagePresetRememberPIN = new System.Windows.Forms.TabPage();
            presetRememberPinGroup = new System.Windows.Forms.GroupBox();
            presetRememberPinDisable = new System.Windows.Forms.RadioButton();
            presetRememberPinEnable = new System.Windows.Forms.RadioButton();
            tabPageLog = new System.Windows.Forms.TabPage();
            logFileGroup = new System.Windows.Forms.GroupBox();
            logFile = new System.Windows.Forms.TextBox();
            clearLogFile = new System.Windows.Forms.Button();
            openLogFile = new System.Windows.Forms.Button();
            openLogFileFolder = new System.Windows.Forms.Button();
            loggingGroup = new System.Windows.Forms.GroupBox();
            logDisable = new System.Windows.Forms.RadioButton();
            logEnable = new System.Windows.Forms.RadioButton();
            buttonOK = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            saveInfo = new System.Windows.Forms.Label();
            tabControl1.SuspendLayout();
            tabPagePIN.SuspendLayout();
            keyboardSizeGroup.SuspendLayout();
            keyboardGroup.SuspendLayout();
            tabPagePresetRememberPIN.SuspendLayout();
            presetRememberPinGroup.SuspendLayout();
            tabPageLog.SuspendLayout();
            logFileGroup.SuspendLayout();
            loggingGroup.SuspendLayout();
            SuspendLayout();
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPagePIN);
            tabControl1.Controls.Add(tabPagePresetRememberPIN);
            tabControl1.Controls.Add(tabPageLog);
            tabControl1.ItemSize = new System.Drawing.Size(50, 26);
            tabControl1.Location = new System.Drawing.Point(12, 12);
            tabControl1.Name = "tabControl1";
            tabControl1.Padding = new System.Drawing.Point(10, 4);
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(499, 328);
            tabControl1.TabIndex = 0;
            // 
            // tabPagePIN
            // 
            tabPagePIN.Controls.Add(keyboardSizeGroup);
            tabPagePIN.Controls.Add(keyboardGroup);
            tabPagePIN.Location = new System.Drawing.Point(4, 30);
            tabPagePIN.Name = "tabPagePIN";
            tabPagePIN.Padding = new System.Windows.Forms.Padding(3);
            tabPagePIN.Size = new System.Drawing.Size(491, 294);
            tabPagePIN.TabIndex = 0;
            tabPagePIN.Text = "???";
            tabPagePIN.UseVisualStyleBackColor = true;
            // 
            // keyboardSizeGroup
            // 
            keyboardSizeGroup.Controls.Add(vkeySmall);
            keyboardSizeGroup.Controls.Add(vkeyMedium);
            keyboardSizeGroup.Controls.Add(vkeyLarge);
            keyboardSizeGroup.Location = new System.Drawing.Point(17, 153);
            keyboardSizeGroup.Name = "keyboardSizeGroup";
            keyboardSizeGroup.Size = new System.Drawing.Size(356, 125);
            keyboardSizeGroup.TabIndex = 2;
            keyboardSizeGroup.TabStop = false;
            keyboardSizeGroup.Text = "???";
            // 
            // vkeySmall
            // 
            vkeySmall.AutoSize = true;
            vkeySmall.Location = new System.Drawing.Point(20, 26);
            vkeySmall.Name = "vkeySmall";
            vkeySmall.Size = new System.Drawing.Size(43, 17);
            vkeySmall.TabIndex = 1;
            vkeySmall.TabStop = true;
            vkeySmall.Text = "???";
            vkeySmall.UseVisualStyleBackColor = true;
            // 
            // vkeyMedium
            // 
            vkeyMedium.AutoSize = true;
            vkeyMedium.Location = new System.Drawing.Point(20, 57);
            vkeyMedium.Name = "vkeyMedium";
            vkeyMedium.Size = new System.Drawing.Size(43, 17);
            vkeyMedium.TabIndex = 2;
            vkeyMedium.TabStop = true;
            vkeyMedium.Text = "???";
            vkeyMedium.UseVisualStyleBackColor = true;
            // 
            // vkeyLarge
            // 
            vkeyLarge.AutoSize = true;
            vkeyLarge.Location = new System.Drawing.Point(20, 87);
            vkeyLarge.Name = "vkeyLarge";
            vkeyLarge.Size = new System.Drawing.Size(43, 17);
            vkeyLarge.TabIndex = 3;
            vkeyLarge.TabStop = true;
            vkeyLarge.Text = "???";
            vkeyLarge.UseVisualStyleBackColor = true;
            // 
            // keyboardGroup
            // 
            keyboardGroup.Controls.Add(vkeyHardware);
            keyboardGroup.Controls.Add(vkeyVirtual);
            keyboardGroup.Controls.Add(vkeyRandomVirtual);
            keyboardGroup.Location = new System.Drawing.Point(17, 18);
            keyboardGroup.Name = "keyboardGroup";
            keyboardGroup.Size = new System.Drawing.Size(356, 125);
            keyboardGroup.TabIndex = 1;
            keyboardGroup.TabStop = false;
            keyboardGroup.Text = "???";
            // 
            // vkeyHardware
            // 
            vkeyHardware.AutoSize = true;
            vkeyHardware.Location = new System.Drawing.Point(20, 26);
            vkeyHardware.Name = "vkeyHardware";
            vkeyHardware.Size = new System.Drawing.Size(43, 17);
            vkeyHardware.TabIndex = 1;
            vkeyHardware.TabStop = true;
            vkeyHardware.Text = "???";
            vkeyHardware.UseVisualStyleBackColor = true;
            vkeyHardware.CheckedChanged += new EventHandler(vkeyType_CheckedChanged);
            // 
            // vkeyVirtual
            // 
            vkeyVirtual.AutoSize = true;
            vkeyVirtual.Location = new System.Drawing.Point(20, 57);
            vkeyVirtual.Name = "vkeyVirtual";
            vkeyVirtual.Size = new System.Drawing.Size(43, 17);
            vkeyVirtual.TabIndex = 2;
            vkeyVirtual.TabStop = true;
            vkeyVirtual.Text = "???";
            vkeyVirtual.UseVisualStyleBackColor = true;
            vkeyVirtual.CheckedChanged += new EventHandler(vkeyType_CheckedChanged);
            // 
            // vkeyRandomVirtual
            // 
            vkeyRandomVirtual.AutoSize = true;
            vkeyRandomVirtual.Location = new System.Drawing.Point(20, 87);
            vkeyRandomVirtual.Name = "vkeyRandomVirtual";
            vkeyRandomVirtual.Size = new System.Drawing.Size(43, 17);
            vkeyRandomVirtual.TabIndex = 3;
            vkeyRandomVirtual.TabStop = true;
            vkeyRandomVirtual.Text = "???";
            vkeyRandomVirtual.UseVisualStyleBackColor = true;
            vkeyRandomVirtual.CheckedChanged += new EventHandler(vkeyType_CheckedChanged);
            // 
            // tabPagePresetRememberPIN
            // 
            tabPagePresetRememberPIN.Controls.Add(presetRememberPinGroup);
            tabPagePresetRememberPIN.Location = new System.Drawing.Point(4, 30);
            tabPagePresetRememberPIN.Name = "tabPagePresetRememberPIN";
            tabPagePresetRememberPIN.Padding = new System.Windows.Forms.Padding(3);
            tabPagePresetRememberPIN.Size = new System.Drawing.Size(491, 294);
            tabPagePresetRememberPIN.TabIndex = 2;
            tabPagePresetRememberPIN.Text = "???";
            tabPagePresetRememberPIN.UseVisualStyleBackColor = true;
            // 
            // presetRememberPinGroup
            // 
            presetRememberPinGroup.Controls.Add(presetRememberPinDisable);
            presetRememberPinGroup.Controls.Add(presetRememberPinEnable);
            presetRememberPinGroup.Location = new System.Drawing.Point(17, 18);
            presetRememberPinGroup.Name = "presetRememberPinGroup";
            presetRememberPinGroup.Size = new System.Drawing.Size(356, 113);
            presetRememberPinGroup.TabIndex = 1;
            presetRememberPinGroup.TabStop = false;
            presetRememberPinGroup.Text = "???";
            // 
            // presetRememberPinDisable
            // 
            presetRememberPinDisable.AutoSize = true;
            presetRememberPinDisable.Location = new System.Drawing.Point(19, 67);
            presetRememberPinDisable.Name = "presetRememberPinDisable";
            presetRememberPinDisable.Size = new System.Drawing.Size(43, 17);
            presetRememberPinDisable.TabIndex = 1;
            presetRememberPinDisable.TabStop = true;
            presetRememberPinDisable.Text = "???";
            presetRememberPinDisable.UseVisualStyleBackColor = true;
            // 
            // presetRememberPinEnable
            // 
            presetRememberPinEnable.AutoSize = true;
            presetRememberPinEnable.Location = new System.Drawing.Point(19, 34);
            presetRememberPinEnable.Name = "presetRememberPinEnable";
            presetRememberPinEnable.Size = new System.Drawing.Size(43, 17);
            presetRememberPinEnable.TabIndex = 0;
            presetRememberPinEnable.TabStop = true;
            presetRememberPinEnable.Text = "???";
            presetRememberPinEnable.UseVisualStyleBackColor = true;
            // 
            // tabPageLog
            // 
            tabPageLog.Controls.Add(logFileGroup);
            tabPageLog.Controls.Add(loggingGroup);
            tabPageLog.Location = new System.Drawing.Point(4, 30);
            tabPageLog.Name = "tabPageLog";
            tabPageLog.Padding = new System.Windows.Forms.Padding(3);
            tabPageLog.Size = new System.Drawing.Size(491, 294);
            tabPageLog.TabIndex = 1;
            tabPageLog.Text = "???";
            tabPageLog.UseVisualStyleBackColor = true;
            // 
            // logFileGroup
            // 
            logFileGroup.Controls.Add(logFile);
            logFileGroup.Controls.Add(clearLogFile);
            logFileGroup.Controls.Add(openLogFile);
            logFileGroup.Controls.Add(openLogFileFolder);
            logFileGroup.Location = new System.Drawing.Point(17, 149);
            logFileGroup.Name = "logFileGroup";
            logFileGroup.Size = new System.Drawing.Size(455, 121);
            logFileGroup.TabIndex = 1;
            logFileGroup.TabStop = false;
            logFileGroup.Text = "???";
            // 
            // logFile
            // 
            logFile.BackColor = System.Drawing.SystemColors.Window;
            logFile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            logFile.Location = new System.Drawing.Point(19, 33);
            logFile.Name = "logFile";
            logFile.ReadOnly = true;
            logFile.Size = new System.Drawing.Size(412, 20);
            logFile.TabIndex = 0;
            logFile.TabStop = false;
            // 
            // clearLogFile
            // 
            clearLogFile.BackColor = System.Drawing.SystemColors.Control;
            clearLogFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            clearLogFile.Location = new System.Drawing.Point(209, 71);
            clearLogFile.Name = "clearLogFile";
            clearLogFile.Size = new System.Drawing.Size(102, 23);
            clearLogFile.TabIndex = 2;
            clearLogFile.Text = "???";
            clearLogFile.UseVisualStyleBackColor = false;
            clearLogFile.Click += new EventHandler(clearLogFile_Click);
            // 
            // openLogFile
            // 
            openLogFile.BackColor = System.Drawing.SystemColors.Control;
            openLogFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            openLogFile.Location = new System.Drawing.Point(328, 71);
            openLogFile.Name = "openLogFile";
            openLogFile.Size = new System.Drawing.Size(102, 23);
            openLogFile.TabIndex = 3;
            openLogFile.Text = "???";
            openLogFile.UseVisualStyleBackColor = false;
            openLogFile.Click += new EventHandler(openLogFile_Click);
            // 
            // openLogFileFolder
            // 
            openLogFileFolder.BackColor = System.Drawing.SystemColors.Control;
            openLogFileFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            openLogFileFolder.Location = new System.Drawing.Point(19, 71);
            openLogFileFolder.Name = "openLogFileFolder";
            openLogFileFolder.Size = new System.Drawing.Size(173, 23);
            openLogFileFolder.TabIndex = 1;
            openLogFileFolder.Text = "???";
            openLogFileFolder.UseVisualStyleBackColor = false;
            openLogFileFolder.Click += new EventHandler(openLogFileFolder_Click);
            // 
            // loggingGroup
            // 
            loggingGroup.Controls.Add(logDisable);
            loggingGroup.Controls.Add(logEnable);
            loggingGroup.Location = new System.Drawing.Point(17, 18);
            loggingGroup.Name = "loggingGroup";
            loggingGroup.Size = new System.Drawing.Size(200, 113);
            loggingGroup.TabIndex = 0;
            loggingGroup.TabStop = false;
            loggingGroup.Text = "???";
            // 
            // logDisable
            // 
            logDisable.AutoSize = true;
            logDisable.Location = new System.Drawing.Point(19, 67);
            logDisable.Name = "logDisable";
            logDisable.Size = new System.Drawing.Size(43, 17);
            logDisable.TabIndex = 1;
            logDisable.TabStop = true;
            logDisable.Text = "???";
            logDisable.UseVisualStyleBackColor = true;
            // 
            // logEnable
            // 
            logEnable.AutoSize = true;
            logEnable.Location = new System.Drawing.Point(19, 34);
            logEnable.Name = "logEnable";
            logEnable.Size = new System.Drawing.Size(43, 17);
            logEnable.TabIndex = 0;
            logEnable.TabStop = true;
            logEnable.Text = "???";
            logEnable.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            buttonOK.BackColor = System.Drawing.SystemColors.Control;
            buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonOK.Location = new System.Drawing.Point(183, 374);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(75, 23);
            buttonOK.TabIndex = 1;
            buttonOK.Text = "???";
            buttonOK.UseVisualStyleBackColor = false;
            buttonOK.Click += new EventHandler(buttonOK_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.BackColor = System.Drawing.SystemColors.Control;
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonCancel.Location = new System.Drawing.Point(285, 374);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            buttonCancel.TabIndex = 2;
            buttonCancel.Text = "???";
            buttonCancel.UseVisualStyleBackColor = false;
            // 
            // saveInfo
            // 
            saveInfo.AutoSize = true;
            saveInfo.Location = new System.Drawing.Point(13, 343);
            saveInfo.Name = "saveInfo";
            saveInfo.Size = new System.Drawing.Size(25, 13);
            saveInfo.TabIndex = 3;
            saveInfo.Text = "???";
            // 
            // SettingsForm
            // 
            AcceptButton = buttonOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.Window;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(523, 415);
            Controls.Add(saveInfo);
            Controls.Add(buttonCancel);
            Controls.Add(buttonOK);
            Controls.Add(tabControl1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SettingsForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "???";
            Load += new EventHandler(SettingsForm_Load);
            KeyDown += new KeyEventHandler(SettingsForm_KeyDown);
            tabControl1.ResumeLayout(false);
            tabPagePIN.ResumeLayout(false);
            keyboardSizeGroup.ResumeLayout(false);
            keyboardSizeGroup.PerformLayout();
            keyboardGroup.ResumeLayout(false);
            keyboardGroup.PerformLayout();
            tabPagePresetRememberPIN.ResumeLayout(false);
            presetRememberPinGroup.ResumeLayout(false);
            presetRememberPinGroup.PerformLayout();
            tabPageLog.ResumeLayout(false);
            logFileGroup.ResumeLayout(false);
            logFileGroup.PerformLayout();
            loggingGroup.ResumeLayout(false);
            loggingGroup.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion Designer Code
    }
}
