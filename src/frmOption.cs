/*
 * A dialog that edits the join kind and comparison kind of one arrow between two tables. The
 * constructor shows the linked columns as "Title.value --> Title.value" and checks the radio
 * buttons for the arrow's linkIndex (0–3) and equalIndex (0–5). Confirm reads the radios back and
 * writes both indexes onto the same arrow, but only when one of them differs, and it then sets
 * IsChanged. Cancel closes without touching the arrow. Callers read IsChanged after the dialog
 * closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.SQLDesigner
{
    /// <summary>
    /// Summary description for frmOption.
    /// </summary>
    public partial class frmOption : Form
    {
        private Arrow arrow;
        private bool isChanged;

        public frmOption(Arrow editArrow)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            isChanged = false;
            arrow = editArrow;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // OriginIndex and DestinationIndex must be valid positions in their lists, or the
            // Items indexer throws while the form is being built.
            sb.Append(arrow.Origin.Title + "." + arrow.Origin._tableList.Items[arrow.OriginIndex].Value);
            sb.Append(" --> ");
            sb.Append(arrow.Destination.Title + "." + arrow.Destination._tableList.Items[arrow.DestinationIndex].Value);
            txtOutput.Text = sb.ToString();

            // An index outside 0–3 leaves no link radio checked, and Confirm then reads the group
            // as 0.
            switch (arrow.linkIndex)
            {
                case 0: { radioLinks0.Checked = true; break; }
                case 1: { radioLinks1.Checked = true; break; }
                case 2: { radioLinks2.Checked = true; break; }
                case 3: { radioLinks3.Checked = true; break; }
                default: break;
            }

            switch (arrow.equalIndex)
            {
                case 0: { radioEqual0.Checked = true; break; }
                case 1: { radioEqual1.Checked = true; break; }
                case 2: { radioEqual2.Checked = true; break; }
                case 3: { radioEqual3.Checked = true; break; }
                case 4: { radioEqual4.Checked = true; break; }
                case 5: { radioEqual5.Checked = true; break; }
                default: break;
            }
        }

        public bool IsChanged
        {
            get { return isChanged; }
        }

        private void btnConfirm_Click(object sender, System.EventArgs e)
        {
            // The default of 0 covers the case where no radio in the group is checked. Example: a
            // linkIndex of 7 shows no selection and is saved as 0 on Confirm, which counts as a
            // change.
            int linkChange = 0;
            if (radioLinks0.Checked == true)
                linkChange = 0;
            else if ( radioLinks1.Checked == true )
                linkChange = 1;
            else if ( radioLinks2.Checked == true )
                linkChange = 2;
            else if ( radioLinks3.Checked == true )
                linkChange = 3;
						
            int equalChange = 0;
            if ( radioEqual0.Checked == true )
                equalChange  = 0;
            else if (radioEqual1.Checked == true)
                equalChange = 1;
            else if (radioEqual2.Checked == true)
                equalChange = 2;
            else if (radioEqual3.Checked == true)
                equalChange = 3;
            else if (radioEqual4.Checked == true)
                equalChange = 4;
            else if (radioEqual5.Checked == true)
                equalChange = 5;
										
            // Both indexes are written together, and only when at least one differs, so confirming
            // an unchanged dialog leaves IsChanged false.
            if ( (linkChange != arrow.linkIndex) || ( equalChange != arrow.equalIndex ) )
            {
                isChanged = true;
                arrow.linkIndex = linkChange;
                arrow.equalIndex = equalChange;
            }
            // Close runs whether or not anything changed.
            Close();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returns the Name of the first column whose Text matches exactly, or "" when none does.
        /// </summary>
        private string GetColumnName(Table table, string text)
        {
            foreach (Column col in table.Columns)
                if (col.Text == text)
                    return col.Name;
            return "";
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Owned components are disposed only on an explicit dispose, and base.Dispose runs in
            // both cases.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmOption));
            this.btnConfirm = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtOutput = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioLinks3 = new System.Windows.Forms.RadioButton();
            this.radioLinks2 = new System.Windows.Forms.RadioButton();
            this.radioLinks1 = new System.Windows.Forms.RadioButton();
            this.radioLinks0 = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.radioEqual5 = new System.Windows.Forms.RadioButton();
            this.radioEqual4 = new System.Windows.Forms.RadioButton();
            this.radioEqual3 = new System.Windows.Forms.RadioButton();
            this.radioEqual2 = new System.Windows.Forms.RadioButton();
            this.radioEqual1 = new System.Windows.Forms.RadioButton();
            this.radioEqual0 = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnConfirm
            // 
            resources.ApplyResources(this.btnConfirm, "btnConfirm");
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.UseVisualStyleBackColor = true;
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // txtOutput
            // 
            resources.ApplyResources(this.txtOutput, "txtOutput");
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.ReadOnly = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioLinks3);
            this.groupBox1.Controls.Add(this.radioLinks2);
            this.groupBox1.Controls.Add(this.radioLinks1);
            this.groupBox1.Controls.Add(this.radioLinks0);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // radioLinks3
            // 
            resources.ApplyResources(this.radioLinks3, "radioLinks3");
            this.radioLinks3.Name = "radioLinks3";
            this.radioLinks3.TabStop = true;
            this.radioLinks3.UseVisualStyleBackColor = true;
            // 
            // radioLinks2
            // 
            resources.ApplyResources(this.radioLinks2, "radioLinks2");
            this.radioLinks2.Name = "radioLinks2";
            this.radioLinks2.TabStop = true;
            this.radioLinks2.UseVisualStyleBackColor = true;
            // 
            // radioLinks1
            // 
            resources.ApplyResources(this.radioLinks1, "radioLinks1");
            this.radioLinks1.Name = "radioLinks1";
            this.radioLinks1.TabStop = true;
            this.radioLinks1.UseVisualStyleBackColor = true;
            // 
            // radioLinks0
            // 
            resources.ApplyResources(this.radioLinks0, "radioLinks0");
            this.radioLinks0.Name = "radioLinks0";
            this.radioLinks0.TabStop = true;
            this.radioLinks0.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radioEqual5);
            this.groupBox2.Controls.Add(this.radioEqual4);
            this.groupBox2.Controls.Add(this.radioEqual3);
            this.groupBox2.Controls.Add(this.radioEqual2);
            this.groupBox2.Controls.Add(this.radioEqual1);
            this.groupBox2.Controls.Add(this.radioEqual0);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // radioEqual5
            // 
            resources.ApplyResources(this.radioEqual5, "radioEqual5");
            this.radioEqual5.Name = "radioEqual5";
            this.radioEqual5.TabStop = true;
            this.radioEqual5.UseVisualStyleBackColor = true;
            // 
            // radioEqual4
            // 
            resources.ApplyResources(this.radioEqual4, "radioEqual4");
            this.radioEqual4.Name = "radioEqual4";
            this.radioEqual4.TabStop = true;
            this.radioEqual4.UseVisualStyleBackColor = true;
            // 
            // radioEqual3
            // 
            resources.ApplyResources(this.radioEqual3, "radioEqual3");
            this.radioEqual3.Name = "radioEqual3";
            this.radioEqual3.TabStop = true;
            this.radioEqual3.UseVisualStyleBackColor = true;
            // 
            // radioEqual2
            // 
            resources.ApplyResources(this.radioEqual2, "radioEqual2");
            this.radioEqual2.Name = "radioEqual2";
            this.radioEqual2.TabStop = true;
            this.radioEqual2.UseVisualStyleBackColor = true;
            // 
            // radioEqual1
            // 
            resources.ApplyResources(this.radioEqual1, "radioEqual1");
            this.radioEqual1.Name = "radioEqual1";
            this.radioEqual1.TabStop = true;
            this.radioEqual1.UseVisualStyleBackColor = true;
            // 
            // radioEqual0
            // 
            resources.ApplyResources(this.radioEqual0, "radioEqual0");
            this.radioEqual0.Name = "radioEqual0";
            this.radioEqual0.TabStop = true;
            this.radioEqual0.UseVisualStyleBackColor = true;
            // 
            // frmOption
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.txtOutput);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnConfirm);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmOption";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
