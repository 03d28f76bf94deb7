/*Hom! HomLa Ogre additional Moving Launching Application

用語：
付箋：Fusen。ボタン、テキストボックス、ふきだしなどの一連の要素の集合体のこと。

テキストボックスにUriをドラッグアンドドロップして、
ふきだし(Fukidasi)を実行(Endo)できるアプリ。
Urlではなくドキュティブに表記することにしました。
*/

using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.IO;
using System.Diagnostics;


namespace ProjectGarriVia
{
	/// <summary>
	/// Description of MainForm.
	/// </summary>
	public class MainForm : Form
	{
		/// <summary>
		/// A single shared instance is created when the type is first used. The tray-menu handler
		/// at the end of the class works on this instance through GetForm, not on this.
		/// </summary>
		static MainForm form1=new MainForm();
		
		public static MainForm GetForm()
		{
			return form1;
		}
		
		/// <summary>
		/// Sentinel for nowTargetTag meaning that no note is targeted. It is only compared for
		/// equality and must never be used as a list index.
		/// </summary>
		const int NO_TARGET=29598;
		
		/// <summary>
		/// Defaults for a new note. The label height is replaced by the text box height at the end
		/// of MakeNewFusen. These values also refill the format slots when loading fails.
		/// </summary>
		const int lbl_default_width=10;
		const int lbl_default_height=18;
		const int txt_default_width=100;
		
		System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Serves as the anchor for the next new note (MakeNewFusen then steps it by 20,20) and as
		/// the rubber-band start point. Form1_MouseDown sets it to the point where the background
		/// was pressed.
		/// </summary>
		int tx=20,ty=20;//新しく作るときの場所
		/// <summary>
		/// Holds the shared index of the focused note, or NO_TARGET. Ctrl+F needs a real index, and
		/// Ctrl+V, Ctrl+Z and Ctrl+Y act only when it is NO_TARGET.
		/// </summary>
		int nowTargetTag=NO_TARGET;//テキストボックスのタグにそのオブジェクトのtagbox番号を入れておく
		
		/// <summary>
		/// 「バツを押したとき」用のフラグ
		/// </summary>
		System.Collections.Generic.List<bool> wasDeleated=new System.Collections.Generic.List<bool>();
		
		/// <summary>
		/// lbls, txts, fukis and wasDeleated are parallel lists: index i in each belongs to the
		/// same note, and each control's Tag holds that index. Entries are never removed, so
		/// indices stay valid after a delete.
		/// </summary>
		System.Collections.Generic.List<Label> lbls=new System.Collections.Generic.List<Label>();
		
		System.Collections.Generic.List<TextBox> txts=new System.Collections.Generic.List<TextBox>();
		/// <summary>
		/// フキダシの内容のファイルパスを格納
		/// </summary>
		System.Collections.Generic.List<TextBox> fukis=new System.Collections.Generic.List<TextBox>();
		
		//フォーマット保存用:0,1,2,3
		int[] lblwidths=new int[4];
		/// <summary>
		/// Four format slots, where index 0 to 3 maps to F1 to F4. They are read from general.txt
		/// at load, filled by Shift+F1 to F4, applied by F1 to F4 and written back by SaveData.
		/// </summary>
		Color[] lblcolors=new Color[4];
		int[] txtwidths=new int[4];
		/// <summary>
		/// Shift+Fn stores a reference to the note's current Font object. Only its Size is saved,
		/// and it is reloaded as GenericSansSerif.
		/// </summary>
		Font[] txtfonts=new Font[4];
		Color[] txtforecolors=new Color[4];
		Color[] txtbackcolors=new Color[4];
		
		private System.Windows.Forms.NotifyIcon homlaNotifyIcon;
		private System.Windows.Forms.ContextMenuStrip formContextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem 保存CtrlSToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 新しい付箋CtrlNToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 付箋を削除CtrlDToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 付箋をコピーCtrlCToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 付箋を貼り付けCtrlVToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem ふきだしを実行CtrlEToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem クリップボードの画像を保存CtrlBToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 付箋の大きさをジャストな感じにCtrlJToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 付箋の色Ctrl1ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 文字の色Ctrl2ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 付箋フォーマットを保存ShiftF1F4ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 付箋フォーマットを読み込むF1F4ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem ふきだしの表示切替CtrlFToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem hOMLAの表示切替CAPSToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip iconContextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem 表示VToolStripMenuItem;

		
		///-------------開発用
		/// <summary>
		/// マウス移動差分値保持用
		/// </summary>
		Point diff;
		
		/// <summary>
		/// The current selection of labels. It is filled by the rubber band in Form1_MouseUp or by
		/// pressing a label, moved as a group by a label drag, and copied by CopyFusen through each
		/// label's Tag.
		/// </summary>
		System.Collections.Generic.List<Control> movingObject=new System.Collections.Generic.List<Control>();
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		
		
		
		/// <summary>
		/// KeyPreview is set below, so Form1_KeyDown sees every key before the focused text box's
		/// own KeyDown handler does. A key the form handler ignores (such as Ctrl+E or F1) still
		/// reaches the text box. The menu texts only name shortcuts: the key handlers below do the
		/// work, and only the tray item 表示 gets a Click handler here.
		/// </summary>
		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.homlaNotifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.formContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.保存CtrlSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.新しい付箋CtrlNToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.付箋を削除CtrlDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.付箋をコピーCtrlCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.付箋を貼り付けCtrlVToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ふきだしを実行CtrlEToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.クリップボードの画像を保存CtrlBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.付箋の大きさをジャストな感じにCtrlJToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.付箋の色Ctrl1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.文字の色Ctrl2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.付箋フォーマットを保存ShiftF1F4ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.付箋フォーマットを読み込むF1F4ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ふきだしの表示切替CtrlFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.hOMLAの表示切替CAPSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.iconContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.表示VToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.formContextMenuStrip.SuspendLayout();
			this.iconContextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// homlaNotifyIcon
			// 
			this.homlaNotifyIcon.ContextMenuStrip = this.iconContextMenuStrip;
			this.homlaNotifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("homlaNotifyIcon.Icon")));
			this.homlaNotifyIcon.Text = "HOMLA起動中";
			this.homlaNotifyIcon.Visible = true;
			// 
			// formContextMenuStrip
			// 
			this.formContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.保存CtrlSToolStripMenuItem,
									this.新しい付箋CtrlNToolStripMenuItem,
									this.付箋を削除CtrlDToolStripMenuItem,
									this.付箋をコピーCtrlCToolStripMenuItem,
									this.付箋を貼り付けCtrlVToolStripMenuItem,
									this.ふきだしを実行CtrlEToolStripMenuItem,
									this.クリップボードの画像を保存CtrlBToolStripMenuItem,
									this.付箋の大きさをジャストな感じにCtrlJToolStripMenuItem,
									this.付箋の色Ctrl1ToolStripMenuItem,
									this.文字の色Ctrl2ToolStripMenuItem,
									this.付箋フォーマットを保存ShiftF1F4ToolStripMenuItem,
									this.付箋フォーマットを読み込むF1F4ToolStripMenuItem,
									this.ふきだしの表示切替CtrlFToolStripMenuItem,
									this.hOMLAの表示切替CAPSToolStripMenuItem});
			this.formContextMenuStrip.Name = "formContextMenuStrip";
			this.formContextMenuStrip.Size = new System.Drawing.Size(315, 312);
			// 
			// 保存CtrlSToolStripMenuItem
			// 
			this.保存CtrlSToolStripMenuItem.Name = "保存CtrlSToolStripMenuItem";
			this.保存CtrlSToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
			this.保存CtrlSToolStripMenuItem.Text = "保存 (Ctrl+S)";
			// 
			// 新しい付箋CtrlNToolStripMenuItem
			// 
			this.新しい付箋CtrlNToolStripMenuItem.Name = "新しい付箋CtrlNToolStripMenuItem";
			this.新しい付箋CtrlNToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
			this.新しい付箋CtrlNToolStripMenuItem.Text = "新しい付箋 (Ctrl + N)";
			// 
			// 付箋を削除CtrlDToolStripMenuItem
			// 
			this.付箋を削除CtrlDToolStripMenuItem.Name = "付箋を削除CtrlDToolStripMenuItem";
			this.付箋を削除CtrlDToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
			this.付箋を削除CtrlDToolStripMenuItem.Text = "付箋を削除 (Ctrl + D)";
			// 
			// 付箋をコピーCtrlCToolStripMenuItem
			// 
			this.付箋をコピーCtrlCToolStripMenuItem.Name = "付箋をコピーCtrlCToolStripMenuItem";
			this.付箋をコピーCtrlCToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
			this.付箋をコピーCtrlCToolStripMenuItem.Text = "付箋をコピー (Ctrl + C)";
			// 
			// 付箋を貼り付けCtrlVToolStripMenuItem
			// 
			this.付箋を貼り付けCtrlVToolStripMenuItem.Name = "付箋を貼り付けCtrlVToolStripMenuItem";
			this.付箋を貼り付けCtrlVToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
			this.付箋を貼り付けCtrlVToolStripMenuItem.Text = "付箋を貼り付け (Ctrl + V)";
			// 
			// ふきだしを実行CtrlEToolStripMenuItem
			// 
			this.ふきだしを実行CtrlEToolStripMenuItem.Name = "ふきだしを実行CtrlEToolStripMenuItem";
			this.ふきだしを実行CtrlEToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
			this.ふきだしを実行CtrlEToolStripMenuItem.Text = "ふきだしを実行 (Ctrl + E)";
			// 
			// クリップボードの画像を保存CtrlBToolStripMenuItem
			// 
			this.クリップボードの画像を保存CtrlBToolStripMenuItem.Name = "クリップボードの画像を保存CtrlBToolStripMenuItem";
			this.クリップボードの画像を保存CtrlBToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
			this.クリップボードの画像を保存CtrlBToolStripMenuItem.Text = "クリップボードの画像を保存 (Ctrl + B)";
			// 
			// 付箋の大きさをジャストな感じにCtrlJToolStripMenuItem
			// 
			this.付箋の大きさをジャストな感じにCtrlJToolStripMenuItem.Name = "付箋の大きさをジャストな感じにCtrlJToolStripMenuItem";
			this.付箋の大きさをジャストな感じにCtrlJToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
			this.付箋の大きさをジャストな感じにCtrlJToolStripMenuItem.Text = "付箋の大きさをジャストな感じに (Ctrl + J)";
			// 
			// 付箋の色Ctrl1ToolStripMenuItem
			// 
			this.付箋の色Ctrl1ToolStripMenuItem.Name = "付箋の色Ctrl1ToolStripMenuItem";
			this.付箋の色Ctrl1ToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
			this.付箋の色Ctrl1ToolStripMenuItem.Text = "付箋の色 (Ctrl + 1)";
			// 
			// 文字の色Ctrl2ToolStripMenuItem
			// 
			this.文字の色Ctrl2ToolStripMenuItem.Name = "文字の色Ctrl2ToolStripMenuItem";
			this.文字の色Ctrl2ToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
			this.文字の色Ctrl2ToolStripMenuItem.Text = "文字の色 (Ctrl + 2)";
			// 
			// 付箋フォーマットを保存ShiftF1F4ToolStripMenuItem
			// 
			this.付箋フォーマットを保存ShiftF1F4ToolStripMenuItem.Name = "付箋フォーマットを保存ShiftF1F4ToolStripMenuItem";
			this.付箋フォーマットを保存ShiftF1F4ToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
			this.付箋フォーマットを保存ShiftF1F4ToolStripMenuItem.Text = "付箋フォーマットを保存 (Shift + F1 - F4)";
			// 
			// 付箋フォーマットを読み込むF1F4ToolStripMenuItem
			// 
			this.付箋フォーマットを読み込むF1F4ToolStripMenuItem.Name = "付箋フォーマットを読み込むF1F4ToolStripMenuItem";
			this.付箋フォーマットを読み込むF1F4ToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
			this.付箋フォーマットを読み込むF1F4ToolStripMenuItem.Text = "付箋フォーマットを読み込む (F1 - F4)";
			// 
			// ふきだしの表示切替CtrlFToolStripMenuItem
			// 
			this.ふきだしの表示切替CtrlFToolStripMenuItem.Name = "ふきだしの表示切替CtrlFToolStripMenuItem";
			this.ふきだしの表示切替CtrlFToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
			this.ふきだしの表示切替CtrlFToolStripMenuItem.Text = "ふきだしの表示切替 (Ctrl + F)";
			// 
			// hOMLAの表示切替CAPSToolStripMenuItem
			// 
			this.hOMLAの表示切替CAPSToolStripMenuItem.Name = "hOMLAの表示切替CAPSToolStripMenuItem";
			this.hOMLAの表示切替CAPSToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
			this.hOMLAの表示切替CAPSToolStripMenuItem.Text = "HOMLAの表示切替 (CapsLock)";
			// 
			// iconContextMenuStrip
			// 
			this.iconContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.表示VToolStripMenuItem});
			this.iconContextMenuStrip.Name = "iconContextMenuStrip";
			this.iconContextMenuStrip.Size = new System.Drawing.Size(119, 26);
			// 
			// 表示VToolStripMenuItem
			// 
			this.表示VToolStripMenuItem.Name = "表示VToolStripMenuItem";
			this.表示VToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
			this.表示VToolStripMenuItem.Text = "表示(&V)";
			this.表示VToolStripMenuItem.Click += new System.EventHandler(this.表示VToolStripMenuItem_Click);
			// 
			// MainForm
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(624, 443);
			this.ContextMenuStrip = this.formContextMenuStrip;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Name = "MainForm";
			this.Text = "HOMLA - Homla Optimises Mass Launching Also. -";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseUp);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.MainForm_Paint);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form1_DragDrop);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseDown);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Form1_DragEnter);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseMove);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
			this.formContextMenuStrip.ResumeLayout(false);
			this.iconContextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		
		public MainForm()//コンストラクタ
		{
			//
			// The InitializeComponent() call is required for Windows Forms
			// designer support.
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// ここから前回終了時に保存したデータを読み込む
		/// </summary>
		void Form1_Load(object sender, EventArgs e)
		{
			//データの読み込みを行う
			#region データの読み込み
			/*
			 * data/general.txt
			 * 付箋の個数
			 * w0,h0,c0,ww0,px0,fc0 (0~3)
			 * data/txt00*~data/txt09*
			 * 
			 * data/lbl0*.txt
			 * x,y,w,h,c
			 * data/txt0*.txt
			 * x,y,w,h,px,fc,bc,だいたいのテキスト
			 * data/fuki0*.txt
			 * x,y,w,h,px,fc,bc,だいたいのテキスト
			 */
			
			StreamReader sr=null;
			// Reads general.txt first: the note count, then four groups of five lines, one group
			// per format slot. Each note then has three files named with a two-digit index, for
			// example lbl00.txt, txt00.txt and fuki00.txt. Any missing file or bad number jumps to
			// the catch, and notes already built stay on the form.
			try{
				sr=new StreamReader("data\\general.txt",System.Text.Encoding.GetEncoding("shift_jis"));
				
				int allfusencnt=int.Parse(sr.ReadLine());
				
				for(int i=0;i<4;i++){
					lblwidths[i]=int.Parse(sr.ReadLine());
					lblcolors[i]=Color.FromArgb(int.Parse(sr.ReadLine()));
					txtwidths[i]=int.Parse(sr.ReadLine());
					txtfonts[i]=new Font(FontFamily.GenericSansSerif,float.Parse(sr.ReadLine()));
					txtforecolors[i]=Color.FromArgb(int.Parse(sr.ReadLine()));
				}
				sr.Close();
				
				for(int i=0;i<allfusencnt;i++){
					// MakeNewFusen appends one entry to each list, so while the lists start empty,
					// index i here matches file number i.
					MakeNewFusen();
					sr=new StreamReader("data\\lbl"+i.ToString("D2")+".txt",System.Text.Encoding.GetEncoding("shift_jis"));
					
					// The first four lines are X, Y, Width and Height, in that order, the same
					// order SaveData writes.
					lbls[i].SetBounds(
						int.Parse(sr.ReadLine()),
						int.Parse(sr.ReadLine()),
						int.Parse(sr.ReadLine()),
						int.Parse(sr.ReadLine()));
					lbls[i].BackColor=Color.FromArgb(int.Parse(sr.ReadLine()));
					
					sr.Close();
					sr=new StreamReader("data\\txt"+i.ToString("D2")+".txt",System.Text.Encoding.GetEncoding("shift_jis"));
					
					txts[i].SetBounds(
						int.Parse(sr.ReadLine()),
						int.Parse(sr.ReadLine()),
						int.Parse(sr.ReadLine()),
						int.Parse(sr.ReadLine()));
					// Only the size is stored, so the font family always comes back as
					// GenericSansSerif.
					txts[i].Font=new Font(FontFamily.GenericSansSerif,float.Parse(sr.ReadLine()));
					txts[i].ForeColor=Color.FromArgb(int.Parse(sr.ReadLine()));
					txts[i].BackColor=Color.FromArgb(int.Parse(sr.ReadLine()));
					
					string str;
					// Everything after the fixed fields is text: lines are joined with "\n", then
					// the trailing "\n" is cut. For example, "a","b" becomes "a\nb\n" and then
					// "a\nb".
					while((str=sr.ReadLine())!=null){
						txts[i].Text+=str+"\n";
					}
					if(txts[i].Text.Length>0)txts[i].Text=txts[i].Text.Substring(0,txts[i].Text.Length-1);
					sr.Close();
					// Setting the font can change a single-line text box's height, so the label is
					// matched to it afterwards.
					lbls[i].Height=txts[i].Height;
					
					sr=new StreamReader("data\\fuki"+i.ToString("D2")+".txt",System.Text.Encoding.GetEncoding("shift_jis"));
					
					
					fukis[i].SetBounds(
						int.Parse(sr.ReadLine()),
						int.Parse(sr.ReadLine()),
						int.Parse(sr.ReadLine()),
						int.Parse(sr.ReadLine()));
					fukis[i].Font=new Font(FontFamily.GenericSansSerif,float.Parse(sr.ReadLine()));
					fukis[i].ForeColor=Color.FromArgb(int.Parse(sr.ReadLine()));
					fukis[i].BackColor=Color.FromArgb(int.Parse(sr.ReadLine()));
					
					while((str=sr.ReadLine())!=null){
						fukis[i].Text+=str+"\n";
					}
					if(fukis[i].Text.Length>0)fukis[i].Text=fukis[i].Text.Substring(0,fukis[i].Text.Length-1);
					sr.Close();
				}
			}catch{
				// The reader from the failed step may still be open, so it is closed before the
				// message.
				if(sr!=null)sr.Close();
				MessageBox.Show("読み込みに失敗しました。");
				// Only the format slots are reset to defaults; the note lists keep whatever was
				// loaded before the failure.
				for(int i=0;i<4;i++){
					lblwidths[i]=lbl_default_width;
					lblcolors[i]=Color.Blue;
					txtwidths[i]=txt_default_width;
					txtfonts[i]=new Font(FontFamily.GenericSansSerif,9f);
					txtforecolors[i]=Color.Black;
				}
			}
			
			#endregion
		}
		
		/// <summary>
		/// Handles the Ctrl shortcuts at form level; through KeyPreview they also fire while a text
		/// box has focus.
		/// </summary>
		void Form1_KeyDown(object sender, KeyEventArgs e)
		{
			
			if(e.Control){
				
				switch (e.KeyCode) {
					case Keys.N:
						MakeNewFusen();
						break;
					case Keys.D:
						DeleteFusen();//was deleted
						break;
					case Keys.F:
						// VisibleChangeFukidasi indexes fukis with nowTargetTag, so it needs a
						// real target.
						if(nowTargetTag!=NO_TARGET)VisibleChangeFukidasi();
						break;
					case Keys.S:
						SaveData();
						break;
					case Keys.V:
						// Focusing a note's box sets the target, so Ctrl+V inside a box does not
						// call PasteFusen; it runs only after a background click has cleared the
						// target.
						if(nowTargetTag==NO_TARGET)PasteFusen();
						break;
					case Keys.C:
						CopyFusen();
						break;
					case Keys.B:
						CaptureScreen();
						break;
					case Keys.Z:
						// Ctrl+Z and Ctrl+Y only show a message when no note is targeted.
						if(nowTargetTag==NO_TARGET)MessageBox.Show("いまのはまずかったよ、"+System.Environment.UserName+"。\nまだ付箋操作のEndoは実装されてないんだ。" ," (◕ ‿ ‿　◕) ");
						break;
					case Keys.Y:
						if(nowTargetTag==NO_TARGET)MessageBox.Show("いまのはまずかったよ、"+System.Environment.UserName+"。\nまだ付箋操作のRedoは実装されてないんだ。" ," (◕ ‿ ‿　◕) ");
						break;
					default:
						break;
				}
			}
		}
		
		
		
		#region CRAZY Fusen METHOD##
		
		/// <summary>
		/// Builds one note from a blue label used as a drag handle, a single-line text box to its
		/// right and a hidden multiline bubble above the box. Each control is appended to its list,
		/// tagged with its index and wired so that moving the label moves the box, and moving the
		/// box moves the bubble.
		/// </summary>
		void MakeNewFusen()
		{
			Label lbl=new Label();
			
			lbl.AutoSize=false;
			lbl.SetBounds(tx,ty,lbl_default_width,lbl_default_height);
			lbl.BackColor=Color.Blue;
			
			lbls.Add(lbl);
			
			// The label was just appended, so IndexOf returns Count-1, the note's index in every
			// parallel list.
			lbl.Tag=lbls.IndexOf(lbl);
			
			lbl.Click+=new EventHandler
				(
					delegate(object s,EventArgs e){
						// Clicking the handle targets the note and moves focus into its text box.
						nowTargetTag=(int)lbl.Tag;
						txts[(int)lbl.Tag].Focus();
					}
				);//nowTargetTag切り替え
			
			lbl.MouseDown+=new MouseEventHandler
				(
					delegate(object s,MouseEventArgs e){
						// Pressing a label that is already selected keeps the whole selection for
						// a group drag; otherwise the selection becomes this label alone. diff
						// keeps the grab point inside the label.
						if(movingObject.Contains(lbl)){//今までに選択したものの中にこれが含まれていたら
							//もともとなにか選択済み
							diff.X=e.X;
							diff.Y=e.Y;
						}else{
							movingObject.Clear();
							movingObject.Add(lbl);
							diff.X=e.X;
							diff.Y=e.Y;
						}
					}
				);//移動させたいものリスト作成
			
			lbl.MouseUp+=new MouseEventHandler
				(
					delegate(object s,MouseEventArgs e){
					}
				);
			
			// While the left button is held on a selected label, each selected control moves by
			// the pointer offset from the grab point (e.X - diff.X). For example, grabbed at (4,5)
			// with the pointer now at (7,5), every selected control shifts 3 px right.
			lbl.MouseMove+=new MouseEventHandler
				(
					delegate(object s,MouseEventArgs e){
						//移動わりあて計算
						if(movingObject.Contains(lbl) && e.Button==MouseButtons.Left){//今までに選択したものの中にこれが含まれていたら
							//移動わりあて計算
							
							foreach(Control c in movingObject)c.SetBounds(
								c.Location.X-diff.X+e.X,
								c.Location.Y-diff.Y+e.Y,
								c.Width,
								c.Height);//移動
						}
					}
				);//移動させたいもの調整
			
			// Keeps the text box glued to the label's right edge and top. The box's own Move
			// handler then repositions the bubble, so one label move carries the whole note.
			lbl.Move+=new EventHandler(
				delegate(object s,EventArgs e){
					txts[(int)lbl.Tag].SetBounds(
						lbl.Location.X+lbl.Width,
						lbl.Location.Y,
						txts[(int)lbl.Tag].Width,
						txts[(int)lbl.Tag].Height);
				}
			);//移動につきあってもらう
			
			Controls.Add(lbl);
			
			
			TextBox txt=new TextBox();
			// The height of 10 is a placeholder, because a single-line TextBox sizes its height
			// from its font. The label copies that height at the end of this method.
			txt.SetBounds(lbl.Location.X+lbl.Width,lbl.Location.Y,txt_default_width,10);
			txt.BorderStyle=BorderStyle.FixedSingle;
			txt.AllowDrop=true;
			txts.Add(txt);
			txt.Tag=txts.IndexOf(txt);
			
			
			// Focusing the box makes this note the target for the form-level shortcuts.
			txt.GotFocus+=new EventHandler(
				delegate(object s,EventArgs e){
					nowTargetTag=(int)txt.Tag;//現在の対象
				}
			);//nowTargetTag切り替え
			
			txt.Enter+=new EventHandler(
				delegate(object s,EventArgs e){
					
				}
			);
			
			// Shift+F1 to F4 stores this note's format into a slot and returns; F1 to F4 without
			// Shift applies a slot; Ctrl combinations resize, recolour, open the bubble paths or
			// fit the width.
			txt.KeyDown+=new KeyEventHandler(
				//付箋の大きさ、位置切り替え、色切り替え
				delegate(object s,KeyEventArgs e){
					if(e.Shift){
						switch (e.KeyCode) {
							case Keys.F1:
								// A slot holds the label width and colour and the box width, font
								// and text colour; box background and position are not part of it.
								lblwidths[0]=lbls[(int)txt.Tag].Width;
								lblcolors[0]=lbls[(int)txt.Tag].BackColor;
								txtwidths[0]=txt.Width;
								txtfonts[0]=txt.Font;
								txtforecolors[0]=txt.ForeColor;
								MessageBox.Show("F1にこの付箋のフォーマットを保存しました。");
								return;
							case Keys.F2:
								lblwidths[1]=lbls[(int)txt.Tag].Width;
								lblcolors[1]=lbls[(int)txt.Tag].BackColor;
								txtwidths[1]=txt.Width;
								txtfonts[1]=txt.Font;
								txtforecolors[1]=txt.ForeColor;
								MessageBox.Show("F2にこの付箋のフォーマットを保存しました。");
								return;
							case Keys.F3:
								lblwidths[2]=lbls[(int)txt.Tag].Width;
								lblcolors[2]=lbls[(int)txt.Tag].BackColor;
								txtwidths[2]=txt.Width;
								txtfonts[2]=txt.Font;
								txtforecolors[2]=txt.ForeColor;
								MessageBox.Show("F3にこの付箋のフォーマットを保存しました。");
								return;
							case Keys.F4:
								lblwidths[3]=lbls[(int)txt.Tag].Width;
								lblcolors[3]=lbls[(int)txt.Tag].BackColor;
								txtwidths[3]=txt.Width;
								txtfonts[3]=txt.Font;
								txtforecolors[3]=txt.ForeColor;
								MessageBox.Show("F4にこの付箋のフォーマットを保存しました。");
								return;
							default:
								break;
						}
					}
					switch (e.KeyCode) {
						case Keys.F1:
							// Applying a slot can change the font, and with it the box height, so
							// the label height follows. The box is then put back at the label's
							// right edge because the label width may have changed.
							lbls[(int)txt.Tag].Width=lblwidths[0];
							lbls[(int)txt.Tag].BackColor=lblcolors[0];
							txt.Width=txtwidths[0];
							txt.Font=txtfonts[0];
							txt.ForeColor=txtforecolors[0];
							lbls[(int)txt.Tag].Height=txt.Height;
							txt.Location=new Point(
								lbls[(int)txt.Tag].Location.X+lbls[(int)txt.Tag].Width,
								txt.Location.Y);
							break;
						case Keys.F2:
							lbls[(int)txt.Tag].Width=lblwidths[1];
							lbls[(int)txt.Tag].BackColor=lblcolors[1];
							txt.Width=txtwidths[1];
							txt.Font=txtfonts[1];
							txt.ForeColor=txtforecolors[1];
							lbls[(int)txt.Tag].Height=txt.Height;
							txt.Location=new Point(
								lbls[(int)txt.Tag].Location.X+lbls[(int)txt.Tag].Width,
								txt.Location.Y);
							break;
						case Keys.F3:
							lbls[(int)txt.Tag].Width=lblwidths[2];
							lbls[(int)txt.Tag].BackColor=lblcolors[2];
							txt.Width=txtwidths[2];
							txt.Font=txtfonts[2];
							txt.ForeColor=txtforecolors[2];
							lbls[(int)txt.Tag].Height=txt.Height;
							txt.Location=new Point(
								lbls[(int)txt.Tag].Location.X+lbls[(int)txt.Tag].Width,
								txt.Location.Y);
							break;
						case Keys.F4:
							lbls[(int)txt.Tag].Width=lblwidths[3];
							lbls[(int)txt.Tag].BackColor=lblcolors[3];
							txt.Width=txtwidths[3];
							txt.Font=txtfonts[3];
							txt.ForeColor=txtforecolors[3];
							lbls[(int)txt.Tag].Height=txt.Height;
							txt.Location=new Point(
								lbls[(int)txt.Tag].Location.X+lbls[(int)txt.Tag].Width,
								txt.Location.Y);
							break;
						default:
							if(e.Control){
								switch (e.KeyCode) {
									case Keys.Up:
										// Ctrl+Up lowers the font size by 2 points and Ctrl+Down
										// raises it by 2; the decrease is refused while the size
										// is under 2.
										if(txt.Font.Size<2)return;
										txt.Font=new Font(FontFamily.GenericSansSerif,txt.Font.Size-2);
										lbls[(int)txt.Tag].Height=txt.Height;
										break;
									case Keys.Down:
										txt.Font=new Font(FontFamily.GenericSansSerif,txt.Font.Size+2);
										lbls[(int)txt.Tag].Height=txt.Height;
										break;
									case Keys.Right:
										// Ctrl+Right/Left change the box width by 10 and the
										// handle width by 1, then re-anchor the box to the
										// handle's new right edge. lbl is the label made in this
										// same call, so it is this note's handle.
										txt.Width+=10;
										lbls[(int)txt.Tag].Width+=1;
										txts[(int)lbl.Tag].SetBounds(
											lbl.Location.X+lbl.Width,
											lbl.Location.Y,
											txts[(int)lbl.Tag].Width,
											txts[(int)lbl.Tag].Height);
										break;
									case Keys.Left:
										txt.Width-=10;
										lbls[(int)txt.Tag].Width-=1;
										txts[(int)lbl.Tag].SetBounds(
											lbl.Location.X+lbl.Width,
											lbl.Location.Y,
											txts[(int)lbl.Tag].Width,
											txts[(int)lbl.Tag].Height);//これを調整してやらないと
										break;
									// Ctrl+1 picks the handle colour and Ctrl+2 picks the text
									// colour; cancelling the dialog changes nothing.
									case Keys.D1:
										ColorDialog cd1=new ColorDialog();
										if(cd1.ShowDialog()==DialogResult.OK){
											lbls[(int)txt.Tag].BackColor=cd1.Color;
										}
										break;
									case Keys.D2:
										ColorDialog cd2=new ColorDialog();
										if(cd2.ShowDialog()==DialogResult.OK){
											txt.ForeColor=cd2.Color;
										}
										break;
									// Ctrl+E treats each bubble line as a path and passes only
									// existing files or folders to Process.Start, which opens them
									// with the shell; other lines are skipped silently.
									case Keys.E:
										foreach(string path in fukis[(int)txt.Tag].Lines){
											if(File.Exists(path) || Directory.Exists(path)){
												Process.Start(path);
											}
										}
										break;
									case Keys.J:
										// Ctrl+J sets the width to font size times character
										// count; for example, 9 pt and 12 characters give 108 px.
										txt.Width=(int)(txt.Font.Size*txt.Text.Length);
										break;
									default:
										break;
								}
							}
							break;
					}
				}
			);
			
			// Places the bubble's left edge at the box's horizontal middle, 50 px above it. For
			// example, a box at (30,20) with width 100 puts the bubble at (80,-30).
			txt.Move+=new EventHandler(
				delegate(object s,EventArgs e){
					
					fukis[(int)txt.Tag].SetBounds(
						txt.Location.X+txt.Width/2,
						txt.Location.Y-50,
						fukis[(int)txt.Tag].Width,
						fukis[(int)txt.Tag].Height);
					
				}
			);//移動につきあってもらう
			
			// A drop is taken only if every dropped path exists as a file or folder; otherwise the
			// whole drop is ignored. Each accepted path is appended to this note's bubble followed
			// by "\n".
			txt.DragDrop+=new DragEventHandler(
				delegate(object s,DragEventArgs e){
					
					string[] usingpath=(string[])e.Data.GetData(DataFormats.FileDrop);
					if(usingpath==null)return;
					foreach (string path in usingpath) {
						if (File.Exists(path) || Directory.Exists(path)) {
							continue;
						} else {
							return;
						}
					}
					e.Effect = DragDropEffects.Copy;
					foreach (string path in usingpath) {
						fukis[(int)txt.Tag].Text += path + "\n";
					}
				}
			);//ドラッグドロップ

			// Every drag is accepted as Copy on entry; the path check happens only at drop time.
			txt.DragEnter+=new DragEventHandler(
				delegate(object s, DragEventArgs e) {
					e.Effect = DragDropEffects.Copy;
				}
			);//ドラッグエンター

			// Characters below space, such as Enter (13) or Ctrl+letter codes, are swallowed so
			// they are not typed into the box; backspace (8) is let through again.
			txt.KeyPress+=new KeyPressEventHandler(
				delegate(object s, KeyPressEventArgs e) {//制御文字を抑制
					if(e.KeyChar<' ')e.Handled=true;
					if(e.KeyChar==8)e.Handled=false;//backspaceは許可
				}
			);
			
			Controls.Add(txt);
			
			TextBox fuki=new TextBox();
			
			// The bubble starts 160×50, hidden and beige. Its text holds the paths that Ctrl+E
			// starts.
			fuki.Multiline=true;
			fuki.SetBounds(txt.Location.X+txt.Width/2,txt.Location.Y-50,160,50);
			fuki.BorderStyle=BorderStyle.FixedSingle;
			fukis.Add(fuki);
			fuki.Visible=false;
			fuki.BackColor=Color.Beige;
			fuki.Tag=fukis.IndexOf(fuki);
			
			// Focusing the bubble targets the same note index as its text box.
			fuki.GotFocus+=new EventHandler(
				delegate(object s,EventArgs e){
					nowTargetTag=(int)fuki.Tag;//現在の対象
				}
			);//nowTargetTag切り替え
			
			// Ctrl+arrows resize the bubble in 10 px steps; Up makes it shorter and Down makes it
			// taller.
			fuki.KeyDown+=new KeyEventHandler(
				//付箋の大きさ切り替え
				delegate(object s,KeyEventArgs e){
					if(e.Control){
						switch (e.KeyCode) {
							case Keys.Up:
								fuki.Height-=10;
								break;
							case Keys.Down:
								fuki.Height+=10;
								break;
							case Keys.Right:
								fuki.Width+=10;
								break;
							case Keys.Left:
								fuki.Width-=10;
								break;
						}
					}
				}
			);
			
			// Raising the bubble whenever its visibility changes keeps it above later notes when
			// shown.
			fuki.VisibleChanged+=new EventHandler(
				delegate(object s,EventArgs e){
					fuki.BringToFront();//ふきだし表示のたびにそれを最前面に持ってくる。
				}
			);
			
			Controls.Add(fuki);
			
			// Adds the fourth parallel entry so that wasDeleated[i] exists for this note.
			wasDeleated.Add(false);
			//座標を少しづつずらしていく
			tx+=20;
			ty+=20;
			// Focusing the new box fires its GotFocus, which makes the new note the target.
			txt.Focus();//自動フォーカス
			
			//テキストボックスの高さに合わせてラベルの高さも調整
			lbl.Height=txt.Height;
		}
		
		void DeleteFusen()//テキストボックスバージョン(旧)
		{
			// Requires a targeted note. The controls are disposed, but their list entries stay,
			// and wasDeleated marks the slot so that saving and the rubber band skip it. The
			// label also leaves the selection, so Ctrl+C does not copy it.
			if(nowTargetTag==NO_TARGET)return;
			int tg=nowTargetTag;
			
			txts[tg].Dispose();
			lbls[tg].Dispose();
			fukis[tg].Dispose();
			
			wasDeleated[tg]=true;
			movingObject.Remove(lbls[tg]);
			nowTargetTag=NO_TARGET;
			Focus();
			
		}
		
		/// <summary>
		/// Needs nowTargetTag to be a real index; the only key caller checks this.
		/// </summary>
		void VisibleChangeFukidasi()//吹き出しトグル
		{
			fukis[nowTargetTag].Visible=!fukis[nowTargetTag].Visible;
		}
		
		/// <summary>
		/// Writes only notes not marked deleted, renumbering them with svcnt so that the loader's
		/// 0..count-1 loop finds them. For example, with notes 0, 1 and 2 and note 1 deleted, files
		/// 00 and 01 are written. Any exception shows a message and stops the save. The data folder
		/// must already exist.
		/// </summary>
		void SaveData()
		{
			try{
				StreamWriter sw;
				int svcnt=0;
				
				for(int i=0;i<wasDeleated.Count;i++){
					if(!wasDeleated[i]){
						sw=new StreamWriter("data\\lbl"+svcnt.ToString("D2")+".txt",false,System.Text.Encoding.GetEncoding("shift_jis"));
						
						sw.WriteLine(lbls[i].Location.X.ToString());
						sw.WriteLine(lbls[i].Location.Y.ToString());
						sw.WriteLine(lbls[i].Width.ToString());
						sw.WriteLine(lbls[i].Height.ToString());
						sw.WriteLine(lbls[i].BackColor.ToArgb().ToString());
						
						sw.Close();
						sw=new StreamWriter("data\\txt"+svcnt.ToString("D2")+".txt",false,System.Text.Encoding.GetEncoding("shift_jis"));
						
						sw.WriteLine(txts[i].Location.X.ToString());
						sw.WriteLine(txts[i].Location.Y.ToString());
						sw.WriteLine(txts[i].Width.ToString());
						sw.WriteLine(txts[i].Height.ToString());
						// The size is written with default float formatting, and Form1_Load reads
						// it back with float.Parse.
						sw.WriteLine(txts[i].Font.Size);
						sw.WriteLine(txts[i].ForeColor.ToArgb().ToString());
						sw.WriteLine(txts[i].BackColor.ToArgb().ToString());
						
						// Each text line goes on its own file line after the seven fixed fields;
						// the loader rejoins them.
						foreach(string str in txts[i].Lines){
							sw.WriteLine(str);
						}
						
						sw.Close();
						sw=new StreamWriter("data\\fuki"+svcnt.ToString("D2")+".txt",false,System.Text.Encoding.GetEncoding("shift_jis"));
						
						sw.WriteLine(fukis[i].Location.X.ToString());
						sw.WriteLine(fukis[i].Location.Y.ToString());
						sw.WriteLine(fukis[i].Width.ToString());
						sw.WriteLine(fukis[i].Height.ToString());
						sw.WriteLine(fukis[i].Font.Size);
						sw.WriteLine(fukis[i].ForeColor.ToArgb().ToString());
						sw.WriteLine(fukis[i].BackColor.ToArgb().ToString());
						
						foreach(string str in fukis[i].Lines){
							sw.WriteLine(str);
						}
						
						sw.Close();
						
						svcnt++;
					}
				}
				
				//書く付箋の数
				sw=new StreamWriter("data\\general.txt",false,System.Text.Encoding.GetEncoding("shift_jis"));
				// general.txt is written after the note files, and its count covers only the files
				// written in this call; files numbered higher from earlier saves stay on disk but
				// are not read.
				sw.WriteLine(svcnt.ToString());
				
				for(int i=0;i<4;i++){
					sw.WriteLine(lblwidths[i].ToString());
					sw.WriteLine(lblcolors[i].ToArgb().ToString());
					sw.WriteLine(txtwidths[i].ToString());
					sw.WriteLine(txtfonts[i].Size);
					sw.WriteLine(txtforecolors[i].ToArgb().ToString());
				}
				
				sw.Close();
				
				// The tray balloon confirms the save; 10000 is its display time in milliseconds.
				homlaNotifyIcon.ShowBalloonTip(10000,"HOMLA","データを保存しました。",ToolTipIcon.None);
			}catch{
				MessageBox.Show("データの保存に失敗しました。");
			}
		}
		
		void Endo()//空目だけど
		{
		}
		
		void Redo()
		{
			
		}
		#endregion
		
		#region フォームのイベントについて
		
		#region FormClosed
		
		/// <summary>
		/// Hides the tray icon, then ends the process with exit code 0.
		/// </summary>
		void Form1_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			homlaNotifyIcon.Visible=false;
			Environment.Exit(0);
		}
		
		#endregion
		
		#region DragDrop
		
		/// <summary>
		/// Validates a drop on the background like the box drop does, then makes a new note, fills
		/// its bubble with the paths and shows the bubble.
		/// </summary>
		void Form1_DragDrop(object sender, DragEventArgs e)
		{
			string[] usingpath=(string[])e.Data.GetData(DataFormats.FileDrop);
			if(usingpath==null)return;
			foreach (string path in usingpath) {
				if (File.Exists(path) || Directory.Exists(path)) {
					continue;
				} else {
					return;
				}
			}
			e.Effect = DragDropEffects.Copy;
			
			
			MakeNewFusen();
			foreach (string path in usingpath) {
				// Writes to fukis[nowTargetTag], so this relies on the Focus call in MakeNewFusen
				// having made the new note the target.
				fukis[nowTargetTag].Text += path + "\n";
			}
			fukis[nowTargetTag].Visible=true;
		}
		
		#endregion
		
		#region DragEnter
		
		void Form1_DragEnter(object sender, DragEventArgs e)
		{
			// Any drag over the form is accepted as Copy; Form1_DragDrop does the path check.
			e.Effect = DragDropEffects.Copy;
		}
		
		#endregion
		
		#region FormClosing

		void Form1_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Saving happens only on Yes; the window closes either way.
			if (DialogResult.Yes == MessageBox.Show("データを保存しますか？", "HOMLA",
				MessageBoxButtons.YesNo)) SaveData();
		}
		
		#endregion
		
		#region MouseDown

		/// <summary>
		/// A press on the empty background starts a rubber band and clears the selection. Setting
		/// tx,ty also makes the next new note appear at the click point.
		/// </summary>
		void Form1_MouseDown(object sender, MouseEventArgs e)
		{
			//クリックした座標を保存
			tx=e.X;
			ty=e.Y;
			
			//選択リストの初期化
			movingObject.Clear();
		}
		
		#endregion
		
		#region MouseMove

		void Form1_MouseMove(object sender, MouseEventArgs e)
		{
			
		}
		
		#endregion
		
		#region MouseUp
		
		/// <summary>
		/// Builds a rectangle from the press point (tx,ty) and the release point in either drag
		/// direction. For example, a press at (200,150) and a release at (50,40) give x=50, rx=200,
		/// y=40 and ry=150. The selection cleared on press then receives the labels inside it.
		/// </summary>
		void Form1_MouseUp(object sender, MouseEventArgs e)
		{
			int x, y, rx, ry;
			if (tx < e.X) {
				x = tx;
				rx = e.X;
			} else {
				x = e.X;
				rx = tx;
			}
			if (ty < e.Y) {
				y = ty;
				ry = e.Y;
			} else {
				y = e.Y;
				ry = ty;
			}
			
			//すべてのLabelを探査
			foreach (Label lbl in lbls) {
				// A label is selected only if its note is not deleted and it lies strictly inside
				// the rectangle on every side.
				if (!wasDeleated[(int)lbl.Tag] && x < lbl.Location.X && y < lbl.Location.Y) {
					//左上
					if (rx > lbl.Location.X + lbl.Width && ry > lbl.Location.Y + lbl.Height) {
						//繰り返しごとに初期化されないように
						movingObject.Add(lbl);
					}
				}
			}
			
			// Clearing focus and the target after a background click lets Ctrl+V paste notes.
			ActiveControl=null;
			nowTargetTag=NO_TARGET;
		}
		
		#endregion
		#endregion

		/// <summary>
		/// Serializes the selected notes as "\n"-separated lines. The first line is the count;
		/// then, per note, come 5 label values, 7 box values, the box line count, the first box
		/// line, 7 bubble values, the bubble line count and the bubble text. An empty selection
		/// yields "0\n".
		/// </summary>
		void CopyFusen()
		{
			//とりまクリア
			string clipboardmemo=movingObject.Count.ToString()+"\n";
			
			int tg=NO_TARGET;
			
			foreach(Control c in movingObject){//移動オブジェクトリストごとに
				// The selection holds labels, and each label's Tag gives the note index used to
				// reach the matching box and bubble.
				tg=(int)c.Tag;
				
				clipboardmemo+=
					lbls[tg].Location.X.ToString()+"\n"+
					lbls[tg].Location.Y.ToString()+"\n"+
					lbls[tg].Width.ToString()+"\n"+
					lbls[tg].Height.ToString()+"\n"+
					lbls[tg].BackColor.ToArgb().ToString()+"\n"+
					
					txts[tg].Location.X.ToString()+"\n"+
					txts[tg].Location.Y.ToString()+"\n"+
					txts[tg].Width.ToString()+"\n"+
					txts[tg].Height.ToString()+"\n"+
					txts[tg].Font.Size+"\n"+
					txts[tg].ForeColor.ToArgb().ToString()+"\n"+
					txts[tg].BackColor.ToArgb().ToString()+"\n"+
					txts[tg].Lines.Length+"\n"+//これ1だけ引く
					txts[tg].Text.Split(new string[]{"\n"},StringSplitOptions.None)[0]+"\n"+
					
					fukis[tg].Location.X.ToString()+"\n"+
					fukis[tg].Location.Y.ToString()+"\n"+
					fukis[tg].Width.ToString()+"\n"+
					fukis[tg].Height.ToString()+"\n"+
					fukis[tg].Font.Size+"\n"+
					fukis[tg].ForeColor.ToArgb().ToString()+"\n"+
					fukis[tg].BackColor.ToArgb().ToString()+"\n"+
					fukis[tg].Text.Split(new string[]{"\n"},StringSplitOptions.None).Length+"\n"+
					fukis[tg].Text+"\n";
			}
			
			Clipboard.Clear();
			Clipboard.SetText(clipboardmemo);//cripboardに要素セット
		}
		
		/// <summary>
		/// Reads CopyFusen's format and appends the notes after the current ones, starting at index
		/// bf. n walks the clipboard lines. Any parse or index failure drops into the catch, which
		/// removes the notes this call created.
		/// </summary>
		void PasteFusen()
		{
			int bf=lbls.Count;
			
			try{
				string[] clipboardmemo=Clipboard.GetText().Split(new string[]{"\n"},StringSplitOptions.None);
				
				for(int i=bf,n=1,mxn=0,mx=int.Parse(clipboardmemo[0])+bf;i<mx;i++){
					//付箋作成
					MakeNewFusen();
					
					lbls[i].SetBounds(
						int.Parse(clipboardmemo[n])	,
						int.Parse(clipboardmemo[n+1]),
						int.Parse(clipboardmemo[n+2]),
						int.Parse(clipboardmemo[n+3]));
					lbls[i].BackColor=Color.FromArgb(int.Parse(clipboardmemo[n+4]));
					
					// Skips the five label values.
					n+=5;
					
					txts[i].SetBounds(
						int.Parse(clipboardmemo[n])	,
						int.Parse(clipboardmemo[n+1]),
						int.Parse(clipboardmemo[n+2]),
						int.Parse(clipboardmemo[n+3]));
					txts[i].Font=new Font(FontFamily.GenericSansSerif,float.Parse(clipboardmemo[n+4]));
					txts[i].ForeColor=Color.FromArgb(int.Parse(clipboardmemo[n+5]));
					txts[i].BackColor=Color.FromArgb(int.Parse(clipboardmemo[n+6]));
					
					// Skips the seven box values and the line-count line; only the next line, the
					// single first line CopyFusen stored, becomes the box text.
					n+=8;
					
					mxn=n+1;
					for(;n<mxn;n++){
						txts[i].Text+=clipboardmemo[n]+"\n";
					}
					txts[i].Text=txts[i].Text.Substring(0,txts[i].Text.Length-1);
					
					fukis[i].SetBounds(
						int.Parse(clipboardmemo[n]),
						int.Parse(clipboardmemo[n+1]),
						int.Parse(clipboardmemo[n+2]),
						int.Parse(clipboardmemo[n+3]));
					fukis[i].Font=new Font(FontFamily.GenericSansSerif,float.Parse(clipboardmemo[n+4]));
					fukis[i].ForeColor=Color.FromArgb(int.Parse(clipboardmemo[n+5]));
					fukis[i].BackColor=Color.FromArgb(int.Parse(clipboardmemo[n+6]));
					
					n+=8;
					
					// The bubble line count is at n-1, the last of the eight lines just skipped,
					// and that many lines are joined into the bubble.
					mxn=n+int.Parse(clipboardmemo[n-1]);
					for(;n<mxn;n++){
						fukis[i].Text+=clipboardmemo[n]+"\n";
					}
					fukis[i].Text=fukis[i].Text.Substring(0,fukis[i].Text.Length-1);
				}
				
			}catch{
				// Removes the new notes from the last one back to bf; each box is focused first
				// because DeleteFusen works on the current target.
				for(int i=lbls.Count-1;i>=bf;i--){
					txts[i].Focus();
					DeleteFusen();
				}
				MessageBox.Show("わけがわからないよ。", " (◕ ‿ ‿　◕) ");
			}
		}
		
		void CaptureScreen()
		{
			try{
				// ToFileTime counts 100 ns ticks, so dividing by 1000 names the file in 100 µs
				// units.
				string filename=(DateTime.Now.ToFileTime()/1000).ToString();
				//クリップボードから画像読み込んで、bmpで保存して、
				
				IDataObject obj = Clipboard.GetDataObject();
				// If the clipboard holds no bitmap, nothing is saved and no note is made.
				if(obj.GetDataPresent(DataFormats.Bitmap))
				{
					Bitmap bmp = (Bitmap)obj.GetData(DataFormats.Bitmap);
					// The file is saved in the current directory, and the bubble is given that
					// full path so Ctrl+E can open the image.
					bmp.Save(filename+".bmp");
					bmp.Dispose();
					
					//付箋に登録させる
					MakeNewFusen();
					txts[txts.Count-1].Text=filename;
					fukis[fukis.Count-1].Text=Environment.CurrentDirectory+"\\"+filename+".bmp";
				}
				
			}catch{
				MessageBox.Show("わけがわからないよ。", " (◕ ‿ ‿　◕) ");
			}
		}
		
		#region 背景描画
		
		/// <summary>
		/// Fills the client area with a vertical gradient, Azure at the top and RoyalBlue at the
		/// bottom; the brush is disposed after each paint.
		/// </summary>
		void MainForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			using (
				Brush b = new LinearGradientBrush(this.ClientRectangle, 
				                                  Color.Azure, Color.RoyalBlue, 
				                                  LinearGradientMode.Vertical)) {
				g.FillRectangle(b, this.ClientRectangle);
			}
		}
		#endregion
		
		void 表示VToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Setting TopMost and then clearing it brings the window in front of others without
			// keeping it on top.
			GetForm().Visible=true;
			GetForm().TopMost=true;
			GetForm().TopMost=false;
			GetForm().Activate();
		}
	}
}
