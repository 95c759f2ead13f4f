namespace JalviRel.DeviceInterface.ManualControl
{
	partial class ManualControlForm
	{
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.m_lblPrompt = new System.Windows.Forms.Label();
			this.m_lblTemperature = new System.Windows.Forms.Label();
			this.m_btnReached = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.m_lblPrompt.Location = new System.Drawing.Point(12, 9);
			this.m_lblPrompt.Size = new System.Drawing.Size(260, 20);
			this.m_lblPrompt.Text = "Please set the temperature to:";
			this.m_lblTemperature.Location = new System.Drawing.Point(12, 32);
			this.m_lblTemperature.Size = new System.Drawing.Size(260, 20);
			this.m_btnReached.Location = new System.Drawing.Point(12, 58);
			this.m_btnReached.Size = new System.Drawing.Size(260, 24);
			this.m_btnReached.Text = "The temperature has been reached";
			this.m_btnReached.Click += new System.EventHandler(this.m_btnReached_Click);
			this.ClientSize = new System.Drawing.Size(284, 94);
			this.ControlBox = false;
			this.Controls.Add(this.m_lblPrompt);
			this.Controls.Add(this.m_lblTemperature);
			this.Controls.Add(this.m_btnReached);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.ShowInTaskbar = false;
			this.Text = "Temperature control";
			this.ResumeLayout(false);
		}
		#endregion

		private System.Windows.Forms.Label m_lblPrompt;
		private System.Windows.Forms.Label m_lblTemperature;
		private System.Windows.Forms.Button m_btnReached;
	}
}
