using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ProjectGarriVia.Tests
{
	/// <summary>
	/// Starts the program once through Program.Main, on a thread of its own, in a working folder
	/// that holds the shipped data/general.txt. All form work of the tests runs on that thread.
	/// Every message box is closed as it opens, and its caption is kept in Boxes.
	/// </summary>
	static class Board
	{
		public static readonly string Folder=Path.Combine(Path.GetTempPath(),"garrivia-"+Guid.NewGuid().ToString("N"));
		public static readonly List<string> Boxes=new List<string>();
		public static readonly int BoxesAtStart;
		public static readonly MainForm Form;
		
		[DllImport("user32.dll")]
		public static extern int PressKey(int vkCode);
		
		static Board()
		{
			Directory.CreateDirectory(Path.Combine(Folder,"data"));
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"data","general.txt"),Path.Combine(Folder,"data","general.txt"));
			Environment.CurrentDirectory=Folder;
			
			ManualResetEvent running=new ManualResetEvent(false);
			Thread ui=new Thread(delegate(){
				System.Windows.Forms.Timer closer=new System.Windows.Forms.Timer();
				List<Form> closed=new List<Form>();
				closer.Interval=50;
				closer.Tick+=delegate{
					foreach(Form f in new List<Form>(Application.OpenForms.Cast<Form>())){
						if(f.GetType().DeclaringType!=typeof(MessageBox) || closed.Contains(f))continue;
						closed.Add(f);
						Boxes.Add(f.Text);
						f.Close();
					}
				};
				closer.Start();
				Application.Idle+=delegate{running.Set();};
				typeof(MainForm).Assembly.GetType("ProjectGarriVia.Program").GetMethod("Main",BindingFlags.Static|BindingFlags.NonPublic).Invoke(null,null);
			});
			ui.IsBackground=true;
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			if(!running.WaitOne(60000))throw new TimeoutException("the program did not start");
			Form=MainForm.GetForm();
			BoxesAtStart=Boxes.Count;
		}
		
		public static List<Label> Lbls{get{return Get<List<Label>>(Form,"lbls");}}
		public static List<TextBox> Txts{get{return Get<List<TextBox>>(Form,"txts");}}
		public static List<TextBox> Fukis{get{return Get<List<TextBox>>(Form,"fukis");}}
		
		public static T Get<T>(object o,string name)
		{
			return (T)o.GetType().GetField(name,BindingFlags.Instance|BindingFlags.NonPublic).GetValue(o);
		}
		
		public static object Call(object o,string name,params object[] args)
		{
			return o.GetType().GetMethod(name,BindingFlags.Instance|BindingFlags.NonPublic).Invoke(o,args);
		}
		
		/// <summary>A key press through the form's own KeyDown handler, or a control's OnKeyDown.</summary>
		public static void Key(Control c,Keys keys)
		{
			if(c is MainForm)Call(c,"Form1_KeyDown",c,new KeyEventArgs(keys));
			else Call(c,"OnKeyDown",new KeyEventArgs(keys));
		}
		
		/// <summary>A drop of paths through the form's own DragDrop handler, or a control's OnDragDrop.</summary>
		public static void Drop(Control c,params string[] paths)
		{
			Drop(c,new DataObject(DataFormats.FileDrop,paths));
		}
		
		public static void Drop(Control c,DataObject data)
		{
			DragEventArgs e=new DragEventArgs(data,0,0,0,DragDropEffects.Copy,DragDropEffects.None);
			if(c is MainForm)Call(c,"Form1_DragDrop",c,e);
			else Call(c,"OnDragDrop",e);
		}
		
		public static void Mouse(string handler,int x,int y)
		{
			Call(Form,handler,Form,new MouseEventArgs(MouseButtons.Left,1,x,y,0));
		}
		
		/// <summary>A click on the empty board: the next note goes there, and no note is targeted.</summary>
		public static void Click(int x,int y)
		{
			Mouse("Form1_MouseDown",x,y);
			Mouse("Form1_MouseUp",x,y);
		}
		
		/// <summary>Deletes every note on the board with Ctrl+D, each targeted by focusing its text box.</summary>
		public static void Clear()
		{
			List<bool> deleted=Get<List<bool>>(Form,"wasDeleated");
			for(int i=0;i<deleted.Count;i++){
				if(deleted[i])continue;
				Txts[i].Focus();
				Key(Form,Keys.Control|Keys.D);
			}
		}
		
		/// <summary>Runs work on the form's thread and hands its failure back.</summary>
		public static void Run(Action work)
		{
			Exception failure=null;
			IAsyncResult done=Form.BeginInvoke((MethodInvoker)delegate{
				try{work();}catch(Exception e){failure=e;}
			});
			if(!done.AsyncWaitHandle.WaitOne(60000))throw new TimeoutException("the form's thread did not answer");
			if(failure is TargetInvocationException)failure=failure.InnerException;
			if(failure!=null)ExceptionDispatchInfo.Capture(failure).Throw();
		}
	}
}
