namespace Kingdee.BOS.SQLDesigner
{
    partial class frmOption
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button btnConfirm;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox txtOutput;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton radioLinks3;
        private System.Windows.Forms.RadioButton radioLinks2;
        private System.Windows.Forms.RadioButton radioLinks1;
        private System.Windows.Forms.RadioButton radioLinks0;
        private System.Windows.Forms.RadioButton radioEqual5;
        private System.Windows.Forms.RadioButton radioEqual4;
        private System.Windows.Forms.RadioButton radioEqual3;
        private System.Windows.Forms.RadioButton radioEqual2;
        private System.Windows.Forms.RadioButton radioEqual1;
        private System.Windows.Forms.RadioButton radioEqual0;
    }
}
