/*
 * Edits CD-ripping options (output codec, bitrate, disc text source, auto eject) in a modal form
 * seeded from a CDRipVirtual. The constructor copies the four settings into the form's properties,
 * CDSET_Load mirrors them into the controls, and each control's change handler writes the user's
 * choice back into those properties. The bitrate combo is refilled from the list CDRipVirtual
 * supplies for the chosen codec, and CurBitrateArray keeps that list so a combo index maps back to
 * an int. Nothing here writes the edits back into CDRipV; they stay in the dialog's properties.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.NorvoLio.CDRip;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	public class CDSET : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox AudioFormat;
		private System.Windows.Forms.RadioButton Wave;
		private System.Windows.Forms.RadioButton ATRAC3;
		private System.Windows.Forms.RadioButton ATRAC3Plus;
		private System.Windows.Forms.ComboBox CDDBinfo;
		private System.Windows.Forms.GroupBox PCCDEJECT;
		private System.Windows.Forms.RadioButton AutoEjectOFF;
		private System.Windows.Forms.RadioButton AutoEjectON;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button OK;
		private System.Windows.Forms.Button Cancel;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ComboBox BitCombo;

		/// <summary>
		/// Source of the initial settings and of the per-codec bitrate lists.
		/// </summary>
		private CDRipVirtual CDRipV;
		/// <summary>
		/// List behind BitCombo; its items must be boxed ints, since BitCombo_SelectedIndexChanged
		/// unboxes them by index.
		/// </summary>
		private ArrayList CurBitrateArray;

		private Codec codecType;
		public Codec CodecType
		{
			set { codecType = value; }
			get { return codecType; }
		}
		private int curBitrate;
		public int CurBitrate
		{
			set { curBitrate = value; }
			get { return curBitrate; }
		}
		private bool autoEjectF;
		public bool AutoEjectF
		{
			set { autoEjectF =	value; }
			get { return autoEjectF; }
		}
		private DiscTextInfo curTextInfo;
		public DiscTextInfo CurTextInfo
		{
			set { curTextInfo = value; }
			get { return curTextInfo; }
		}

		/// <summary>
		/// Copying happens after InitializeComponent, so the properties hold the caller's values
		/// before Load pushes them into the controls.
		/// </summary>
		public CDSET( CDRipVirtual cdripv )
		{
			InitializeComponent();
			CDRipV = cdripv;
			CodecType = CDRipV.CodecType;
			CurBitrate = CDRipV.CurBitrate;
			AutoEjectF = CDRipV.AutoEjectF;
			CurTextInfo = CDRipV.CurTextInfo;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing & ( components != null ) )
				components.Dispose();
			base.Dispose( disposing );
		}
	
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.AudioFormat = new System.Windows.Forms.GroupBox();
			this.ATRAC3Plus = new System.Windows.Forms.RadioButton();
			this.ATRAC3 = new System.Windows.Forms.RadioButton();
			this.Wave = new System.Windows.Forms.RadioButton();
			this.BitCombo = new System.Windows.Forms.ComboBox();
			this.CDDBinfo = new System.Windows.Forms.ComboBox();
			this.PCCDEJECT = new System.Windows.Forms.GroupBox();
			this.AutoEjectON = new System.Windows.Forms.RadioButton();
			this.AutoEjectOFF = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.OK = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.AudioFormat.SuspendLayout();
			this.PCCDEJECT.SuspendLayout();
			this.SuspendLayout();
			// 
			// AudioFormat
			// 
			this.AudioFormat.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.ATRAC3Plus,
																					  this.ATRAC3,
																					  this.Wave});
			this.AudioFormat.Location = new System.Drawing.Point(16, 24);
			this.AudioFormat.Name = "AudioFormat";
			this.AudioFormat.Size = new System.Drawing.Size(168, 120);
			this.AudioFormat.TabIndex = 3;
			this.AudioFormat.TabStop = false;
			this.AudioFormat.Text = "AudioFormat";
			// 
			// ATRAC3Plus
			// 
			this.ATRAC3Plus.Location = new System.Drawing.Point(24, 80);
			this.ATRAC3Plus.Name = "ATRAC3Plus";
			this.ATRAC3Plus.TabIndex = 2;
			this.ATRAC3Plus.Text = "ATRAC3Plus";
			this.ATRAC3Plus.CheckedChanged += new System.EventHandler(this.ATRAC3Plus_CheckedChanged);
			// 
			// ATRAC3
			// 
			this.ATRAC3.Location = new System.Drawing.Point(24, 48);
			this.ATRAC3.Name = "ATRAC3";
			this.ATRAC3.TabIndex = 1;
			this.ATRAC3.Text = "ATRAC3";
			this.ATRAC3.CheckedChanged += new System.EventHandler(this.ATRAC3_CheckedChanged);
			// 
			// Wave
			// 
			this.Wave.Location = new System.Drawing.Point(24, 24);
			this.Wave.Name = "Wave";
			this.Wave.TabIndex = 0;
			this.Wave.Text = "WAVE";
			this.Wave.CheckedChanged += new System.EventHandler(this.Wave_CheckedChanged);
			// 
			// BitCombo
			// 
			this.BitCombo.Location = new System.Drawing.Point(72, 168);
			this.BitCombo.Name = "BitCombo";
			this.BitCombo.Size = new System.Drawing.Size(121, 20);
			this.BitCombo.TabIndex = 4;
			this.BitCombo.Text = "BitCombo";
			this.BitCombo.SelectedIndexChanged += new System.EventHandler(this.BitCombo_SelectedIndexChanged);
			// 
			// CDDBinfo
			// 
			this.CDDBinfo.Location = new System.Drawing.Point(208, 40);
			this.CDDBinfo.Name = "CDDBinfo";
			this.CDDBinfo.Size = new System.Drawing.Size(121, 20);
			this.CDDBinfo.TabIndex = 5;
			this.CDDBinfo.Text = "CDDB2";
			this.CDDBinfo.SelectedIndexChanged += new System.EventHandler(this.CDDBinfo_SelectedIndexChanged);
			// 
			// PCCDEJECT
			// 
			this.PCCDEJECT.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.AutoEjectON,
																					this.AutoEjectOFF});
			this.PCCDEJECT.Location = new System.Drawing.Point(208, 96);
			this.PCCDEJECT.Name = "PCCDEJECT";
			this.PCCDEJECT.Size = new System.Drawing.Size(128, 104);
			this.PCCDEJECT.TabIndex = 6;
			this.PCCDEJECT.TabStop = false;
			this.PCCDEJECT.Text = "PCCDEJECT";
			// 
			// AutoEjectON
			// 
			this.AutoEjectON.Location = new System.Drawing.Point(8, 56);
			this.AutoEjectON.Name = "AutoEjectON";
			this.AutoEjectON.TabIndex = 1;
			this.AutoEjectON.Text = "AutoEjectON";
			this.AutoEjectON.CheckedChanged += new System.EventHandler(this.AutoEjectON_CheckedChanged);
			// 
			// AutoEjectOFF
			// 
			this.AutoEjectOFF.Location = new System.Drawing.Point(8, 24);
			this.AutoEjectOFF.Name = "AutoEjectOFF";
			this.AutoEjectOFF.TabIndex = 0;
			this.AutoEjectOFF.Text = "AutoEjectOFF";
			this.AutoEjectOFF.CheckedChanged += new System.EventHandler(this.AutoEjectOFF_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 168);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 16);
			this.label1.TabIndex = 7;
			this.label1.Text = "Bitrate";
			// 
			// OK
			// 
			this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK.Location = new System.Drawing.Point(152, 224);
			this.OK.Name = "OK";
			this.OK.TabIndex = 8;
			this.OK.Text = "OK";
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Location = new System.Drawing.Point(248, 224);
			this.Cancel.Name = "Cancel";
			this.Cancel.TabIndex = 9;
			this.Cancel.Text = "Cancel";
			// 
			// CDSET
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(360, 269);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.Cancel,
																		  this.OK,
																		  this.label1,
																		  this.PCCDEJECT,
																		  this.CDDBinfo,
																		  this.BitCombo,
																		  this.AudioFormat});
			this.Name = "CDSET";
			this.Text = "CDSET";
			this.Load += new System.EventHandler(this.CDSET_Load);
			this.AudioFormat.ResumeLayout(false);
			this.PCCDEJECT.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void CDSET_Load(object sender, System.EventArgs e)
		{
			// Setting Checked raises that button's CheckedChanged handler, which already refills
			// BitCombo and selects index 0; the refill below then replaces that with the saved
			// bitrate.
			if( CodecType == Codec.ATRAC3 )
			{
				ATRAC3.Checked = true;
				CurBitrateArray = CDRipV.Atrac3Bitrate;
			}
			else if( CodecType == Codec.ATRAC3PLUS )
			{
				ATRAC3Plus.Checked = true;
				CurBitrateArray = CDRipV.Atrac3PlusBitrate;
			}
			else
			{
				Wave.Checked = true;
				CurBitrateArray = CDRipV.WaveBitrate;
			}
			
			if( BitCombo.Items.Count != 0 )
				BitCombo.Items.Clear();
			for(int i=0;i<CurBitrateArray.Count;i++)
				BitCombo.Items.Add( CurBitrateArray[i] );

			// BinarySearch assumes the list is sorted ascending; when CDRipV.CurBitrate is absent
			// the result is negative and no selection is made here.
			int index = CurBitrateArray.BinarySearch( CDRipV.CurBitrate );
			if( index >= 0 )
				BitCombo.SelectedIndex = index;

			// DISC TEXT INFO
			if( CDDBinfo.Items.Count != 0 )
				CDDBinfo.Items.Clear();
			// The order of these two adds is the index mapping CDDBinfo_SelectedIndexChanged
			// relies on: 0 is CDDB2, 1 is CDTEXT.
			CDDBinfo.Items.Add( DiscTextInfo.CDDB2 );
			CDDBinfo.Items.Add( DiscTextInfo.CDTEXT );
			if( CurTextInfo == DiscTextInfo.CDDB2 )
				CDDBinfo.SelectedIndex = 0;
			else
				CDDBinfo.SelectedIndex = 1;

			// Auto Eject
			if( AutoEjectF )
				AutoEjectON.Checked = true;
			else
				AutoEjectOFF.Checked = true;
		}

		private void BitCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			CurBitrate = (int)CurBitrateArray[BitCombo.SelectedIndex];
		}

		/// <summary>
		/// CheckedChanged fires both on the button turning on and on the one turning off; the
		/// Checked test makes only the newly selected codec act. Switching codec resets the bitrate
		/// to the first entry of the new list.
		/// </summary>
		private void Wave_CheckedChanged(object sender, System.EventArgs e)
		{
			if( Wave.Checked )
			{
				CodecType = Codec.WAV;
				CurBitrateArray = CDRipV.WaveBitrate;
				if( BitCombo.Items.Count != 0 )
					BitCombo.Items.Clear();

				for(int i=0;i<CurBitrateArray.Count;i++)
					BitCombo.Items.Add( CurBitrateArray[i] );

				BitCombo.SelectedIndex = 0;
			}
		}


		private void ATRAC3_CheckedChanged(object sender, System.EventArgs e)
		{
			if( ATRAC3.Checked )
			{
				CodecType = Codec.ATRAC3;
				CurBitrateArray = CDRipV.Atrac3Bitrate;
				if( BitCombo.Items.Count != 0 )
					BitCombo.Items.Clear();

				for(int i=0;i<CurBitrateArray.Count;i++)
					BitCombo.Items.Add( CurBitrateArray[i] );

				BitCombo.SelectedIndex = 0;
			}
		}

		private void ATRAC3Plus_CheckedChanged(object sender, System.EventArgs e)
		{
			if( ATRAC3Plus.Checked )
			{
				CodecType = Codec.ATRAC3PLUS;
				CurBitrateArray = CDRipV.Atrac3PlusBitrate;
				if( BitCombo.Items.Count != 0 )
					BitCombo.Items.Clear();

				for(int i=0;i<CurBitrateArray.Count;i++)
					BitCombo.Items.Add( CurBitrateArray[i] );

				BitCombo.SelectedIndex = 0;
			}
		}


		private void CDDBinfo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Any index other than 0 counts as CDTEXT.
			if( CDDBinfo.SelectedIndex == 0 )
				CurTextInfo = DiscTextInfo.CDDB2;
			else
				CurTextInfo = DiscTextInfo.CDTEXT;
		}

		/// <summary>
		/// Both eject handlers guard on Checked for the same reason as the codec buttons, so
		/// AutoEjectF follows whichever button ended up on.
		/// </summary>
		private void AutoEjectOFF_CheckedChanged(object sender, System.EventArgs e)
		{
			if( AutoEjectOFF.Checked )
				AutoEjectF = false;
		}

		private void AutoEjectON_CheckedChanged(object sender, System.EventArgs e)
		{
			if( AutoEjectON.Checked )
				AutoEjectF = true;
		}

	}
}
