using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace ProjectGarriVia.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartInstallsTheHookAndLoadsWithoutAMessageBox()
		{
			Board.Run(delegate{
				Assert.True(Board.Form.Visible);
				Assert.Equal(0,Board.BoxesAtStart);
				Assert.Equal(1,Board.PressKey((int)Keys.A));
				Assert.True(Board.Form.Visible);
			});
		}
		
		[Fact]
		public void ARepaintedStripKeepsItsPlaceInTheBoardsGradient()
		{
			Board.Run(delegate{
				Rectangle client=Board.Form.ClientRectangle;
				Rectangle strip=new Rectangle(0,client.Height*3/4,50,10);
				using(Bitmap bmp=new Bitmap(client.Width,client.Height))
				using(Graphics g=Graphics.FromImage(bmp)){
					g.SetClip(strip);
					Board.Call(Board.Form,"MainForm_Paint",Board.Form,new PaintEventArgs(g,strip));
					// Three quarters down, the red of Azure (240) has mostly given way to RoyalBlue's (65).
					Assert.InRange(bmp.GetPixel(5,strip.Top).R,90,130);
				}
			});
		}
		
		[Fact]
		public void F1AndF17PressedAnywhereToggleTheWindow()
		{
			Board.Run(delegate{
				Board.PressKey((int)Keys.F1);
				Assert.False(Board.Form.Visible);
				Board.PressKey((int)Keys.F17);
				Assert.True(Board.Form.Visible);
			});
		}
		
		[Fact]
		public void CtrlNAddsANoteBelowAndRightOfTheLast()
		{
			Board.Run(delegate{
				List<Label> lbls=Board.Lbls;
				List<TextBox> txts=Board.Txts,fukis=Board.Fukis;
				Board.Click(20,20);
				Board.Key(Board.Form,Keys.Control|Keys.N);
				Board.Key(Board.Form,Keys.Control|Keys.N);
				int i=lbls.Count-1;
				Assert.Contains(lbls[i],Board.Form.Controls.Cast<Control>());
				Assert.Contains(txts[i],Board.Form.Controls.Cast<Control>());
				Assert.Contains(fukis[i],Board.Form.Controls.Cast<Control>());
				Assert.False(fukis[i].Visible);
				Assert.Equal(new Point(lbls[i].Right,lbls[i].Top),txts[i].Location);
				Assert.Equal(new Point(20,20),lbls[i-1].Location);
				Assert.Equal(new Point(40,40),lbls[i].Location);
				Assert.True(txts[i].Focused);
			});
		}
	}
}
