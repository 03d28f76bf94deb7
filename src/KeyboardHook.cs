using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ProjectGarriVia
{
	/// <summary>
	/// A system-wide low-level keyboard hook (user32, WH_KEYBOARD_LL). It calls its handler once
	/// for every key pressed anywhere, on key down, and hands every key on to its window.
	/// </summary>
	class KeyboardHook
	{
		const int WH_KEYBOARD_LL=13;
		const int WM_KEYDOWN=0x0100;
		
		delegate IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, IntPtr lParam);
		
		[DllImport("user32.dll")]
		static extern IntPtr SetWindowsHookEx(int idHook, LowLevelKeyboardProc lpfn, IntPtr hMod, uint dwThreadId);
		
		[DllImport("user32.dll")]
		static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);
		
		[DllImport("user32.dll")]
		static extern bool UnhookWindowsHookEx(IntPtr hhk);
		
		KeyboardHookedEventHandler handler;
		/// <summary>
		/// Kept referenced for the life of the hook, so that the collector never frees the
		/// procedure that user32 calls.
		/// </summary>
		LowLevelKeyboardProc proc;
		IntPtr hook;
		
		public KeyboardHook(KeyboardHookedEventHandler handler)
		{
			this.handler=handler;
			proc=new LowLevelKeyboardProc(HookProc);
			hook=SetWindowsHookEx(WH_KEYBOARD_LL,proc,Marshal.GetHINSTANCE(typeof(KeyboardHook).Module),0);
		}
		
		~KeyboardHook()
		{
			UnhookWindowsHookEx(hook);
		}
		
		IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam)
		{
			// lParam points at a KBDLLHOOKSTRUCT, whose first field is the virtual-key code.
			if(nCode>=0 && wParam==(IntPtr)WM_KEYDOWN){
				handler(this,new KeyboardHookedEventArgs((Keys)Marshal.ReadInt32(lParam)));
			}
			return CallNextHookEx(hook,nCode,wParam,lParam);
		}
	}
	
	delegate void KeyboardHookedEventHandler(object sender, KeyboardHookedEventArgs e);
	
	class KeyboardHookedEventArgs : EventArgs
	{
		public KeyboardHookedEventArgs(Keys keyCode)
		{
			KeyCode=keyCode;
		}
		
		public Keys KeyCode { get; private set; }
	}
}
