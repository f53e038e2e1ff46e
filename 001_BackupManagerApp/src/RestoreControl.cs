/*
 * A four-tab wizard control that restores a database from a backup file onto a chosen server. The
 * host drives it through NextStep, PrevStep and DoWork, and reads StepNumber and IsReady, which
 * are kept on the base class. Step 1 picks a server, whose list loads on first drop-down or on
 * Refresh. Leaving step 1 loads that server's databases into step 2, and step 3 picks the file.
 * DoWork then validates the file, shows the finish tab and runs the restore, feeding progress into
 * the bar through the PercentComplete event. It reports the outcome through OnWorkComplete.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BackupManagerApp
{
    public class RestoreControl: BackupManagerControlBase, IBackupManagerControl
    {
        private System.ComponentModel.IContainer components = null;

        #region  Windows Form Designer generated code 
        /// <summary>
        /// Replaced wholesale by buildDbList on each advance from step 1, and bound as the data
        /// source of cbDatabases.
        /// </summary>
        private List<BackupManagerLib.BackupManager.DbInfo> dbList = new List<BackupManagerLib.BackupManager.DbInfo>();
        /// <summary>
        /// Set by DoWork just before the restore starts; MgrPercentComplete ignores progress while
        /// it is still null.
        /// </summary>
        private BackupManagerLib.BackupManager.DbInfo currentDb;
        private TabControl uxTabs;
        private TabPage tab_Step1;
        private Button btnRefresh;
        private Label label2;
        private ComboBox cbServers;
        private Label label1;
        private TabPage tab_Step2;
        private TabPage tab_Step3;
        private TabPage tab_Finish;
        private Label label6;
        private Panel panel1;
        private Label label7;
        private Button btnSelectFolder;
        private TextBox tbPath;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label9;
        private ComboBox cbDatabases;
        private Label label8;
        private OpenFileDialog openFileDialog1;
        private ProgressBar progressBar1;

        public RestoreControl()
        {
            // The wizard starts on the first tab; NextStep and PrevStep keep StepNumber one above
            // the selected tab index.
            StepNumber = 1;
            InitializeComponent();
            // Runs after InitializeComponent because cbServers does not exist before it, and
            // pre-fills the server last saved by NextStep.
            cbServers.Text = SavedServerName;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.uxTabs = new TabControl();
            this.tab_Step1 = new TabPage();
            this.btnRefresh = new Button();
            this.label2 = new Label();
            this.cbServers = new ComboBox();
            this.label1 = new Label();
            this.tab_Step2 = new TabPage();
            this.label9 = new Label();
            this.cbDatabases = new ComboBox();
            this.label5 = new Label();
            this.tab_Step3 = new TabPage();
            this.btnSelectFolder = new Button();
            this.tbPath = new TextBox();
            this.label3 = new Label();
            this.label4 = new Label();
            this.tab_Finish = new TabPage();
            this.progressBar1 = new ProgressBar();
            this.label8 = new Label();
            this.label6 = new Label();
            this.panel1 = new Panel();
            this.label7 = new Label();
            this.openFileDialog1 = new OpenFileDialog();
            this.uxTabs.SuspendLayout();
            this.tab_Step1.SuspendLayout();
            this.tab_Step2.SuspendLayout();
            this.tab_Step3.SuspendLayout();
            this.tab_Finish.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxTabs
            // 
            this.uxTabs.Appearance = TabAppearance.FlatButtons;
            this.uxTabs.Controls.Add(this.tab_Step1);
            this.uxTabs.Controls.Add(this.tab_Step2);
            this.uxTabs.Controls.Add(this.tab_Step3);
            this.uxTabs.Controls.Add(this.tab_Finish);
            this.uxTabs.Dock = DockStyle.Fill;
            this.uxTabs.Location = new Point(0, 0);
            this.uxTabs.Multiline = true;
            this.uxTabs.Name = "uxTabs";
            this.uxTabs.SelectedIndex = 0;
            this.uxTabs.Size = new Size(680, 360);
            this.uxTabs.TabIndex = 0;
            // 
            // tab_Step1
            // 
            this.tab_Step1.Controls.Add(this.btnRefresh);
            this.tab_Step1.Controls.Add(this.label2);
            this.tab_Step1.Controls.Add(this.cbServers);
            this.tab_Step1.Controls.Add(this.label1);
            this.tab_Step1.Location = new Point(4, 25);
            this.tab_Step1.Name = "tab_Step1";
            this.tab_Step1.Padding = new Padding(3);
            this.tab_Step1.Size = new Size(672, 331);
            this.tab_Step1.TabIndex = 0;
            this.tab_Step1.Text = "tabPage1";
            this.tab_Step1.UseVisualStyleBackColor = true;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new Point(392, 107);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new Size(75, 23);
            this.btnRefresh.TabIndex = 21;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(14, 110);
            this.label2.Name = "label2";
            this.label2.Size = new Size(70, 13);
            this.label2.TabIndex = 16;
            this.label2.Text = "Server name:";
            // 
            // cbServers
            // 
            this.cbServers.FormattingEnabled = true;
            this.cbServers.Location = new Point(90, 107);
            this.cbServers.Name = "cbServers";
            this.cbServers.Size = new Size(296, 21);
            this.cbServers.TabIndex = 15;
            this.cbServers.DropDown += new System.EventHandler(this.cbServers_DropDown);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new Point(14, 82);
            this.label1.Name = "label1";
            this.label1.Size = new Size(274, 16);
            this.label1.TabIndex = 14;
            this.label1.Text = "1. Select the server to restore the company to";
            // 
            // tab_Step2
            // 
            this.tab_Step2.Controls.Add(this.label9);
            this.tab_Step2.Controls.Add(this.cbDatabases);
            this.tab_Step2.Controls.Add(this.label5);
            this.tab_Step2.Location = new Point(4, 25);
            this.tab_Step2.Name = "tab_Step2";
            this.tab_Step2.Padding = new Padding(3);
            this.tab_Step2.Size = new Size(672, 331);
            this.tab_Step2.TabIndex = 1;
            this.tab_Step2.Text = "tabPage2";
            this.tab_Step2.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(15, 109);
            this.label9.Name = "label9";
            this.label9.Size = new Size(81, 13);
            this.label9.TabIndex = 28;
            this.label9.Text = "Business name:";
            // 
            // cbDatabases
            // 
            this.cbDatabases.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbDatabases.FormattingEnabled = true;
            this.cbDatabases.Location = new Point(102, 106);
            this.cbDatabases.Name = "cbDatabases";
            this.cbDatabases.Size = new Size(296, 21);
            this.cbDatabases.TabIndex = 27;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.label5.Location = new Point(14, 82);
            this.label5.Name = "label5";
            this.label5.Size = new Size(295, 16);
            this.label5.TabIndex = 26;
            this.label5.Text = "2. Select the location that you want to be restored";
            // 
            // tab_Step3
            // 
            this.tab_Step3.Controls.Add(this.btnSelectFolder);
            this.tab_Step3.Controls.Add(this.tbPath);
            this.tab_Step3.Controls.Add(this.label3);
            this.tab_Step3.Controls.Add(this.label4);
            this.tab_Step3.Location = new Point(4, 25);
            this.tab_Step3.Name = "tab_Step3";
            this.tab_Step3.Padding = new Padding(3);
            this.tab_Step3.Size = new Size(672, 331);
            this.tab_Step3.TabIndex = 2;
            this.tab_Step3.Text = "tabPage1";
            this.tab_Step3.UseVisualStyleBackColor = true;
            // 
            // btnSelectFolder
            // 
            this.btnSelectFolder.Location = new Point(392, 105);
            this.btnSelectFolder.Name = "btnSelectFolder";
            this.btnSelectFolder.Size = new Size(26, 23);
            this.btnSelectFolder.TabIndex = 24;
            this.btnSelectFolder.Text = "...";
            this.btnSelectFolder.UseVisualStyleBackColor = true;
            this.btnSelectFolder.Click += new System.EventHandler(this.btnSelectFolder_Click);
            // 
            // tbPath
            // 
            this.tbPath.Location = new Point(90, 107);
            this.tbPath.Name = "tbPath";
            this.tbPath.Size = new Size(296, 20);
            this.tbPath.TabIndex = 23;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(14, 110);
            this.label3.Name = "label3";
            this.label3.Size = new Size(55, 13);
            this.label3.TabIndex = 22;
            this.label3.Text = "File name:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.label4.Location = new Point(14, 82);
            this.label4.Name = "label4";
            this.label4.Size = new Size(178, 16);
            this.label4.TabIndex = 21;
            this.label4.Text = "3. Select a file to restore from";
            // 
            // tab_Finish
            // 
            this.tab_Finish.Controls.Add(this.progressBar1);
            this.tab_Finish.Controls.Add(this.label8);
            this.tab_Finish.Location = new Point(4, 25);
            this.tab_Finish.Name = "tab_Finish";
            this.tab_Finish.Padding = new Padding(3);
            this.tab_Finish.Size = new Size(672, 331);
            this.tab_Finish.TabIndex = 3;
            this.tab_Finish.Text = "tabPage1";
            this.tab_Finish.UseVisualStyleBackColor = true;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new Point(17, 111);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(629, 23);
            this.progressBar1.TabIndex = 23;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.label8.Location = new Point(14, 82);
            this.label8.Name = "label8";
            this.label8.Size = new Size(113, 16);
            this.label8.TabIndex = 22;
            this.label8.Text = "Restore progress";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.label6.Location = new Point(18, 22);
            this.label6.Name = "label6";
            this.label6.Size = new Size(211, 16);
            this.label6.TabIndex = 14;
            this.label6.Text = "Backup Universal Office Data";
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.White;
            this.panel1.Controls.Add(this.label7);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(680, 60);
            this.panel1.TabIndex = 26;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.label7.Location = new Point(18, 22);
            this.label7.Name = "label7";
            this.label7.Size = new Size(249, 16);
            this.label7.TabIndex = 14;
            this.label7.Text = "Restore Universal Office Database";
            // 
            // RestoreControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.uxTabs);
            this.Name = "RestoreControl";
            this.Size = new Size(680, 360);
            this.uxTabs.ResumeLayout(false);
            this.tab_Step1.ResumeLayout(false);
            this.tab_Step1.PerformLayout();
            this.tab_Step2.ResumeLayout(false);
            this.tab_Step2.PerformLayout();
            this.tab_Step3.ResumeLayout(false);
            this.tab_Step3.PerformLayout();
            this.tab_Finish.ResumeLayout(false);
            this.tab_Finish.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region IBackupManagerControl Members

        public void DoWork()
        {
            // Both an empty box and a path to a missing file stop here, before any tab change or
            // server call.
            if (String.IsNullOrEmpty(tbPath.Text) || !System.IO.File.Exists(tbPath.Text))
            {
                System.Windows.Forms.MessageBox.Show("Please select a valid backup file!", "Backup manager", 
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                var args = new StatusEventArgs();
                args.Success = false;
                // The host still gets a completion event, with Success false, so it can leave its
                // busy state.
                OnWorkComplete(args);
                return;
            }

            uxTabs.SelectedIndex = 3;
            StepNumber = 4;            
            
            progressBar1.Value = 0;
            // Pumps pending messages so the finish tab and the reset bar paint before the long
            // restore call.
            Application.DoEvents();

                // With no database selected, nothing is restored and OnWorkComplete is not raised.
                if (cbDatabases.SelectedItem != null)
                {
                    BackupManagerLib.BackupManager.DbInfo db = (BackupManagerLib.BackupManager.DbInfo)cbDatabases.SelectedItem;
                    this.currentDb = db;
                    BackupManagerLib.BackupManager mgr = new BackupManagerLib.BackupManagerSMO();

                    mgr.PercentComplete +=
                      new BackupManagerLib.BackupManager.PercentCompleteHandler(MgrPercentComplete);

                    bool completed = false;
                    string errMsg = "";
                    
                    try
                    {
                        //check for the any users still connected to db
                        int procCount = mgr.GetNumberOfConnections(db);
                        if (procCount > 0)
                        {
                            var response = System.Windows.Forms.MessageBox.Show(
                                "Other users connected to database! Do you want to continue?",
                                "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            if (response != System.Windows.Forms.DialogResult.Yes)
                                throw new Exception("Restore database cancelled!");
                        }

                        //shutdown quabevan service, otherwise we won't be able to restore the database
                        mgr.StopQuabeVan();

                        // completed stays false if anything above or inside this call throws, so
                        // args.Success is false on every error path.
                        completed = mgr.RestoreDataBase(
                            cbServers.Text,
                            db.DbName,
                            tbPath.Text);

                        db.Status = completed ? "Succesful" : "Failed";
                        if (completed)
                            System.Windows.Forms.MessageBox.Show("Restore of the database completed successfully!");
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message;
                        // Joins the outer and inner messages with a space, e.g. "Restore failed.
                        // Access denied.", because the inner message often holds the server's
                        // reason.
                        if (ex.InnerException != null) errMsg += " " + ex.InnerException.Message;
                        System.Windows.Forms.MessageBox.Show(errMsg, "Backup manager",
                                        System.Windows.Forms.MessageBoxButtons.OK,
                                        System.Windows.Forms.MessageBoxIcon.Hand);
                        db.Status = "Failed";
                    }
                    finally
                    {
                        // Runs on success, failure and cancel alike, including a cancel thrown
                        // before StopQuabeVan was ever called.
                        mgr.StartQuabeVan();
                    }

                    var args = new StatusEventArgs();
                    args.Success = completed;
                    args.MessageText = errMsg;
                    OnWorkComplete(args);
                }

            Application.DoEvents();
        }

        /// <summary>
        /// Handler for Backup restore progress.
        /// </summary>
        void MgrPercentComplete(object sender, BackupManagerLib.BackupManager.MyPercentCompleteEventArgs e)
        {
            if (this.currentDb != null)
            {
                // e.Percent must lie within the bar's 0 to 100 range, or setting Value throws.
                progressBar1.Value = e.Percent;
                Application.DoEvents();
            }
        }

        public void NextStep()
        {
            // From step 3 this advances to 4, the finish tab, where IsReady turns false again.
            if (StepNumber <= 3)
            {
                if (StepNumber == 1)
                {
                    // A failed or refused database lookup keeps the wizard on step 1.
                    if (!buildDbList())
                    {
                        return;
                    }
                }
                StepNumber++;
                uxTabs.SelectedIndex = StepNumber - 1;
                // Only step 3, where the backup file is chosen, marks the wizard ready to run
                // DoWork.
                this.IsReady = (StepNumber == 3);
                this.SavedServerName = this.cbServers.Text;
            }
        }

        public void PrevStep()
        {
            // Going back from step 1 takes StepNumber to 0 and the tab index to -1.
            if (StepNumber < 1) return;

            StepNumber--;
            uxTabs.SelectedIndex = StepNumber - 1;
            this.IsReady = (StepNumber == 3);
        }

        #endregion

        private void cbServers_DropDown(object sender, EventArgs e)
        {
            //cache server list
            if (cbServers.DataSource == null) buildServerList();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Clears both the typed text and the selection so a stale server name does not stay
            // visible after rebinding.
            cbServers.Text = null;
            cbServers.SelectedIndex = -1;
            buildServerList();
        }

        private void buildServerList()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                cbServers.DataSource = BackupManagerLib.BackupManager.GetServerList();
                cbServers.DisplayMember = "Name";
                // Binding selects the first server by default; resetting to -1 leaves the choice
                // to the user.
                cbServers.SelectedIndex = -1;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Error",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Hand);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private bool buildDbList()
        {
            // An unformatted bound row shows its type name as text, so that value is rejected
            // along with an empty box.
            if (cbServers.Text != "System.Data.DataRowView" 
                && cbServers.Text != "")
            {
                try
                {
                    // Uses the parent's cursor, so the control must already be hosted in a parent
                    // when the user advances.
                    this.Parent.Cursor = Cursors.WaitCursor;

                    dbList = BackupManagerLib.BackupManager.GetDbList(cbServers.Text);
                    cbDatabases.DataSource = dbList;
                    cbDatabases.DisplayMember = "Description";
                    // Shows each database's Description, while SelectedItem stays the DbInfo
                    // object that DoWork casts back.
                    cbDatabases.ValueMember = "DbName";

                    return true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Backup manager",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                finally
                {
                    this.Parent.Cursor = Cursors.Default;
                }
            }
            else
            {
                MessageBox.Show("Please select server first!", "Backup manager",
                               MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        private void btnSelectFolder_Click(object sender, EventArgs e)
        {
            // Despite the button's name, this picks a single backup file; Cancel leaves the
            // current path unchanged.
            DialogResult result = openFileDialog1.ShowDialog();
            if (result == DialogResult.OK)
            {
                tbPath.Text = openFileDialog1.FileName;
            }
        }
    }
}
