using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ProjectGarriVia.Tests
{
	public class SaveCopyTests
	{
		/// <summary>
		/// Two notes at (x,y) and 20 px lower and further right: one made by a drop of a file and a
		/// folder on the board, with text, and one empty from Ctrl+N. Returns the first's index.
		/// </summary>
		static int TwoNotes(int x,int y)
		{
			string file=Path.Combine(Board.Folder,"a.txt");
			File.WriteAllText(file,"a");
			Board.Clear();
			Board.Mouse("Form1_MouseDown",x,y);
			Board.Drop(Board.Form,file,Board.Folder);
			Board.Txts[Board.Txts.Count-1].Text="hello";
			Board.Key(Board.Form,Keys.Control|Keys.N);
			return Board.Txts.Count-2;
		}
		
		static void AssertSameNote(MainForm a,int i,MainForm b,int j)
		{
			Assert.Equal(Board.Get<List<Label>>(a,"lbls")[i].Location,Board.Get<List<Label>>(b,"lbls")[j].Location);
			foreach(string list in new[]{"txts","fukis"}){
				TextBox x=Board.Get<List<TextBox>>(a,list)[i],y=Board.Get<List<TextBox>>(b,list)[j];
				Assert.Equal(x.Location,y.Location);
				Assert.Equal(x.Text,y.Text);
				Assert.Equal(x.Font.Size,y.Font.Size);
			}
		}
		
		[Fact]
		public void SavedNotesComeBackAsTheyWere()
		{
			Board.Run(delegate{
				int i=TwoNotes(60,300);
				Board.Key(Board.Form,Keys.Control|Keys.S);
				int boxes=Board.Boxes.Count;
				MainForm loaded=new MainForm();
				loaded.Show();
				loaded.Hide();
				Board.Form.Activate();
				Assert.Equal(boxes,Board.Boxes.Count);
				Assert.Equal(2,Board.Get<List<Label>>(loaded,"lbls").Count);
				AssertSameNote(Board.Form,i,loaded,0);
				AssertSameNote(Board.Form,i+1,loaded,1);
			});
		}
		
		[Fact]
		public void CopiedNotesArePastedAsTheyWere()
		{
			Board.Run(delegate{
				int i=TwoNotes(400,300);
				Board.Mouse("Form1_MouseDown",390,290);
				Board.Mouse("Form1_MouseUp",440,350);
				Board.Key(Board.Form,Keys.Control|Keys.C);
				int boxes=Board.Boxes.Count;
				Board.Key(Board.Form,Keys.Control|Keys.V);
				Assert.Equal(boxes,Board.Boxes.Count);
				Assert.Equal(i+4,Board.Lbls.Count);
				AssertSameNote(Board.Form,i,Board.Form,i+2);
				AssertSameNote(Board.Form,i+1,Board.Form,i+3);
				// A deleted note leaves the selection, and the rubber band passes it over.
				Board.Txts[i].Focus();
				Board.Key(Board.Form,Keys.Control|Keys.D);
				Board.Key(Board.Form,Keys.Control|Keys.C);
				Assert.Equal("1",Clipboard.GetText().Split('\n')[0]);
				Board.Mouse("Form1_MouseDown",390,290);
				Board.Mouse("Form1_MouseUp",440,350);
				Board.Key(Board.Form,Keys.Control|Keys.C);
				Assert.Equal("3",Clipboard.GetText().Split('\n')[0]);
			});
		}
	}
}
