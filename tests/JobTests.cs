using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ProjectGarriVia.Tests
{
	public class JobTests
	{
		static string NewFile(string name,string text)
		{
			string path=Path.Combine(Board.Folder,name);
			File.WriteAllText(path,text);
			return path;
		}
		
		/// <summary>A new note at (x,y) by Ctrl+N; its index.</summary>
		static int NewNote(int x,int y)
		{
			Board.Click(x,y);
			Board.Key(Board.Form,Keys.Control|Keys.N);
			return Board.Txts.Count-1;
		}
		
		static bool OnBoard(Control c)
		{
			return Board.Form.Controls.Contains(c);
		}
		
		static string[] General()
		{
			return File.ReadAllLines(Path.Combine(Board.Folder,"data","general.txt"));
		}
		
		[Fact]
		public void DropOnTheBoardMakesAShownNoteListingThePathsUnlessOneIsMissing()
		{
			Board.Run(delegate{
				string file=NewFile("drop.txt","a");
				int n=Board.Fukis.Count;
				Board.Click(500,20);
				Board.Drop(Board.Form,file,Path.Combine(Board.Folder,"missing"));
				Assert.Equal(n,Board.Fukis.Count);
				Board.Drop(Board.Form,new DataObject("text, not files"));
				Assert.Equal(n,Board.Fukis.Count);
				Board.Drop(Board.Form,file,Board.Folder);
				Assert.Equal(n+1,Board.Fukis.Count);
				Assert.True(Board.Fukis[n].Visible);
				Assert.Equal(file+"\n"+Board.Folder+"\n",Board.Fukis[n].Text);
			});
		}
		
		[Fact]
		public void DropOnATextBoxAddsThePathsToItsBubble()
		{
			Board.Run(delegate{
				string file=NewFile("drop.txt","a");
				int i=NewNote(500,100);
				Board.Drop(Board.Txts[i],file,Board.Folder);
				Board.Drop(Board.Txts[i],new DataObject("text, not files"));
				Assert.Equal(file+"\n"+Board.Folder+"\n",Board.Fukis[i].Text);
			});
		}
		
		[Fact]
		public void CtrlEStartsEachExistingPathOfTheBubbleOnce()
		{
			Board.Run(delegate{
				string marker=Path.Combine(Board.Folder,"ran.txt");
				string script=NewFile("run.sh","#!/bin/sh\necho ran >> '"+marker+"'\n");
				Process.Start("chmod","+x "+script).WaitForExit();
				int i=NewNote(500,180);
				Board.Fukis[i].Text=script+"\n\n"+Path.Combine(Board.Folder,"missing");
				Board.Key(Board.Txts[i],Keys.Control|Keys.E);
				for(int t=0;t<100 && !File.Exists(marker);t++)Thread.Sleep(100);
				Thread.Sleep(500);
				Assert.Equal(new[]{"ran"},File.ReadAllLines(marker));
			});
		}
		
		[Fact]
		public void CtrlFShowsThenHidesTheTargetedBubble()
		{
			Board.Run(delegate{
				int i=NewNote(500,260);
				Board.Key(Board.Form,Keys.Control|Keys.F);
				Assert.True(Board.Fukis[i].Visible);
				Board.Key(Board.Form,Keys.Control|Keys.F);
				Assert.False(Board.Fukis[i].Visible);
			});
		}
		
		[Fact]
		public void CtrlDDeletesTheTargetedNoteAndSavingRenumbersTheRest()
		{
			Board.Run(delegate{
				Board.Clear();
				int i=NewNote(250,20);
				Board.Key(Board.Form,Keys.Control|Keys.N);
				Board.Key(Board.Form,Keys.Control|Keys.N);
				Board.Txts[i+1].Focus();
				Board.Key(Board.Form,Keys.Control|Keys.D);
				Assert.False(OnBoard(Board.Lbls[i+1]) || OnBoard(Board.Txts[i+1]) || OnBoard(Board.Fukis[i+1]));
				Board.Key(Board.Form,Keys.Control|Keys.S);
				Assert.Equal("2",General()[0]);
				Assert.Equal("250",File.ReadAllLines(Path.Combine(Board.Folder,"data","lbl00.txt"))[0]);
				Assert.Equal("290",File.ReadAllLines(Path.Combine(Board.Folder,"data","lbl01.txt"))[0]);
			});
		}
		
		[Fact]
		public void DraggingALabelMovesTheNotesSelectedOnTheBoard()
		{
			Board.Run(delegate{
				int i=NewNote(150,150);
				Board.Key(Board.Form,Keys.Control|Keys.N);
				Board.Key(Board.Form,Keys.Control|Keys.N);
				Board.Mouse("Form1_MouseDown",145,145);
				Board.Mouse("Form1_MouseUp",Board.Lbls[i+2].Right,Board.Lbls[i+2].Bottom);
				Assert.Equal(new Control[]{Board.Lbls[i],Board.Lbls[i+1]},Board.Get<List<Control>>(Board.Form,"movingObject"));
				Board.Call(Board.Lbls[i+1],"OnMouseDown",new MouseEventArgs(MouseButtons.Left,1,2,3,0));
				Board.Call(Board.Lbls[i+1],"OnMouseMove",new MouseEventArgs(MouseButtons.Left,0,12,8,0));
				Assert.Equal(new Point(160,155),Board.Lbls[i].Location);
				Assert.Equal(new Point(180,175),Board.Lbls[i+1].Location);
				Assert.Equal(new Point(190,190),Board.Lbls[i+2].Location);
				TextBox txt=Board.Txts[i+1];
				Assert.Equal(new Point(Board.Lbls[i+1].Right,175),txt.Location);
				Assert.Equal(new Point(txt.Left+txt.Width/2,txt.Top-50),Board.Fukis[i+1].Location);
			});
		}
		
		[Fact]
		public void CtrlBWithNoBitmapOnTheClipboardAddsNothing()
		{
			Board.Run(delegate{
				Clipboard.SetText("no bitmap");
				int n=Board.Lbls.Count,boxes=Board.Boxes.Count;
				Board.Key(Board.Form,Keys.Control|Keys.B);
				Assert.Equal(n,Board.Lbls.Count);
				Assert.Equal(boxes,Board.Boxes.Count);
				Assert.Empty(Directory.GetFiles(Board.Folder,"*.bmp"));
			});
		}
		
		[Fact]
		public void CtrlArrowsAndCtrlJChangeTheLookOfANote()
		{
			Board.Run(delegate{
				int i=NewNote(300,200);
				Label lbl=Board.Lbls[i];
				TextBox txt=Board.Txts[i];
				float size=txt.Font.Size;
				Board.Key(txt,Keys.Control|Keys.Down);
				Assert.Equal(size+2,txt.Font.Size);
				Assert.Equal(txt.Height,lbl.Height);
				int width=txt.Width,lblwidth=lbl.Width;
				Board.Key(txt,Keys.Control|Keys.Right);
				Assert.Equal(width+10,txt.Width);
				Assert.Equal(lblwidth+1,lbl.Width);
				Assert.Equal(lbl.Right,txt.Left);
				txt.Text="abcd";
				Board.Key(txt,Keys.Control|Keys.J);
				Assert.Equal((int)(txt.Font.Size*4),txt.Width);
			});
		}
		
		[Fact]
		public void ShiftF2StoresALookThatF2AppliesAndSavingKeeps()
		{
			Board.Run(delegate{
				int a=NewNote(250,380),b=a+1;
				Board.Key(Board.Form,Keys.Control|Keys.N);
				Board.Lbls[a].BackColor=Color.Red;
				Board.Txts[a].ForeColor=Color.Green;
				Board.Key(Board.Txts[a],Keys.Control|Keys.Down);
				Board.Key(Board.Txts[a],Keys.Control|Keys.Right);
				int boxes=Board.Boxes.Count;
				Board.Key(Board.Txts[a],Keys.Shift|Keys.F2);
				Assert.Equal(boxes+1,Board.Boxes.Count);
				Board.Key(Board.Txts[b],Keys.F2);
				Assert.Equal(Board.Lbls[a].Width,Board.Lbls[b].Width);
				Assert.Equal(Color.Red.ToArgb(),Board.Lbls[b].BackColor.ToArgb());
				Assert.Equal(Board.Txts[a].Width,Board.Txts[b].Width);
				Assert.Equal(Board.Txts[a].Font.Size,Board.Txts[b].Font.Size);
				Assert.Equal(Color.Green.ToArgb(),Board.Txts[b].ForeColor.ToArgb());
				Assert.Equal(Board.Lbls[b].Right,Board.Txts[b].Left);
				Board.Key(Board.Form,Keys.Control|Keys.S);
				Assert.Equal(new[]{
					Board.Lbls[a].Width.ToString(),Color.Red.ToArgb().ToString(),Board.Txts[a].Width.ToString(),
					Board.Txts[a].Font.Size.ToString(),Color.Green.ToArgb().ToString()},General().Skip(6).Take(5));
			});
		}
		
		[Fact]
		public void TrayMenuShowShowsTheHiddenWindow()
		{
			Board.Run(delegate{
				Board.Form.Visible=false;
				Board.Get<ToolStripMenuItem>(Board.Form,"表示VToolStripMenuItem").PerformClick();
				Assert.True(Board.Form.Visible);
			});
		}
		
		[Fact]
		public void AnUnreadablePasteRemovesTheNotesItMade()
		{
			Board.Run(delegate{
				Board.Clear();
				int i=NewNote(600,400);
				Board.Call(Board.Lbls[i],"OnMouseDown",new MouseEventArgs(MouseButtons.Left,1,2,3,0));
				Board.Key(Board.Form,Keys.Control|Keys.C);
				// The count names two notes; one whole note follows, then no number.
				Clipboard.SetText("2"+Clipboard.GetText().Substring(1)+"not a number");
				int n=Board.Lbls.Count,boxes=Board.Boxes.Count;
				Board.Click(600,440);
				Board.Key(Board.Form,Keys.Control|Keys.V);
				Assert.Equal(boxes+1,Board.Boxes.Count);
				Assert.Equal(n+2,Board.Lbls.Count);
				for(int j=n;j<n+2;j++){
					Assert.True(Board.Get<List<bool>>(Board.Form,"wasDeleated")[j]);
					Assert.False(OnBoard(Board.Lbls[j]) || OnBoard(Board.Txts[j]) || OnBoard(Board.Fukis[j]));
				}
				Board.Key(Board.Form,Keys.Control|Keys.S);
				Assert.Equal("1",General()[0]);
			});
		}
	}
}
