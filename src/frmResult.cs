/*
 * Shows the outcome of one programmer job in a read-only text box. The constructor stores a job
 * name and a parameter. When the form is first shown, the Shown handler runs the matching GTP_USB
 * calls and appends their returned strings to txtMessage. A hardware test runs the standard and
 * extended checks; device detection runs the standard check and then a detect request chosen by
 * the parameter.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace gUSB_Programmer
{
	/// <summary>
	/// Summary description for frmResult.
	/// </summary>
	public class frmResult : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RichTextBox richTextBox1;
        public System.Windows.Forms.TextBox txtMessage;

     /// <summary>
     /// Each form creates its own GTP_USB, and its calls run inside the Shown handler, on the UI
     /// thread, while the form is on screen.
     /// </summary>
     public GTP_USB usbapi = new GTP_USB();
        /// <summary>
        /// job and parameter are matched with exact, case-sensitive Equals, so a value that matches
        /// no branch leaves the text box empty.
        /// </summary>
        private string job = "";
        private string parameter = "";
        public frmResult(string job,string parameter)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            this.job = job;
            this.parameter = parameter;
		}

        private void frmResult_Shown(object sender, EventArgs e)
        {            
            if (this.job.Equals("Hardware Test"))
            {
                this.txtMessage.AppendText(" Opening GTP-USB  Ind.#0" + Environment.NewLine + " Checking Hardware...");
                // The box is cleared before the standard test runs. The extended result is
                // appended on a new line, so both results stay visible.
                this.txtMessage.Clear();
                string t = usbapi.TestHardwareStandard();
                this.txtMessage.AppendText(" Opening GTP-USB  Ind.#0" + Environment.NewLine + " Hardware " + t);

                string t2 = usbapi.TestHardwareExtend();
                this.txtMessage.AppendText(Environment.NewLine + " Opening GTP-USB  Ind.#0" + Environment.NewLine + " Hardware " + t2);
             
            }
            else if (this.job.Equals("Detect Device"))
            {
                // Both parameters carry a leading space, so ' PIC16F' and ' PIC18F' must be passed
                // exactly like that. Each one sends its own fixed request string to DetectDevice
                // after the standard test.
                if (this.parameter.Equals(" PIC16F"))
                {
                    this.txtMessage.AppendText(" Opening GTP-USB  Ind.#0" + Environment.NewLine + " Checking Hardware...");
                    
                    // The checking message stays in the box while the standard test runs and is
                    // cleared only after it returns.
                    string t = usbapi.TestHardwareStandard();
                    this.txtMessage.Clear();
                    this.txtMessage.AppendText(" Opening GTP-USB  Ind.#0" + Environment.NewLine + " Hardware " + t);
        
                    t = usbapi.DetectDevice("3E34000000010000");
                    this.txtMessage.AppendText(Environment.NewLine + " Detect -> " + t);
                }
                else if(this.parameter.Equals(" PIC18F"))
                {
                    this.txtMessage.AppendText(" Opening GTP-USB  Ind.#0" + Environment.NewLine + " Checking Hardware...");
                    
                    string t = usbapi.TestHardwareStandard();
                    this.txtMessage.Clear();
                    this.txtMessage.AppendText(" Opening GTP-USB  Ind.#0" + Environment.NewLine + " Hardware " + t);

                    t = usbapi.DetectDevice("3E35000000010000");
                    this.txtMessage.AppendText(Environment.NewLine + " Detect -> " + t);
                }
            }
           
        }

        private void frmResult_Load(object sender, EventArgs e)
        {

        }

        private void frmResult_Validated(object sender, EventArgs e)
        {
           
                      
        }

        private void frmResult_Activated(object sender, EventArgs e)
        {
            
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.txtMessage = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.Location = new System.Drawing.Point(12, 139);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(257, 101);
            this.richTextBox1.TabIndex = 3;
            this.richTextBox1.Text = "";
            // 
            // txtMessage
            // 
            this.txtMessage.BackColor = System.Drawing.SystemColors.Window;
            this.txtMessage.Font = new System.Drawing.Font("Courier New", 9.25F);
            this.txtMessage.Location = new System.Drawing.Point(18, 27);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ReadOnly = true;
            this.txtMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtMessage.Size = new System.Drawing.Size(293, 80);
            this.txtMessage.TabIndex = 2;
            this.txtMessage.TabStop = false;
            // 
            // frmResult
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(323, 266);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.txtMessage);
            this.Name = "frmResult";
            this.Text = "gUSB Programmer";
            this.Shown += new System.EventHandler(this.frmResult_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

		}


        #endregion

    }
}
