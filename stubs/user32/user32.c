/*
 * Stand-in for user32 under Mono: not the Windows library. It serves the keyboard hook of
 * src/KeyboardHook.cs, and PressKey plays the operating system's part. No key pressed in
 * another program reaches the hook here; PressKey feeds one key press to it instead.
 * Built as libuser32.so, which Mono finds for "user32.dll" through LD_LIBRARY_PATH.
 */
#include <stdint.h>

#define WM_KEYDOWN 0x0100
#define WM_KEYUP 0x0101

typedef intptr_t (*HOOKPROC)(int nCode, uintptr_t wParam, intptr_t lParam);

typedef struct {
	uint32_t vkCode, scanCode, flags, time;
	uintptr_t dwExtraInfo;
} KBDLLHOOKSTRUCT;

static HOOKPROC hook;

void *SetWindowsHookEx(int idHook, HOOKPROC lpfn, void *hMod, uint32_t dwThreadId)
{
	hook = lpfn;
	return &hook;
}

intptr_t CallNextHookEx(void *hhk, int nCode, uintptr_t wParam, intptr_t lParam)
{
	return 0;
}

int UnhookWindowsHookEx(void *hhk)
{
	hook = 0;
	return 1;
}

/* Calls the stored hook procedure on the calling thread with WM_KEYDOWN, then WM_KEYUP, for
 * the virtual-key code vkCode. Returns 1, or 0 when no hook is set. No thread of its own:
 * under Mono a call into the form from another thread deadlocks. */
int PressKey(int vkCode)
{
	KBDLLHOOKSTRUCT key = { (uint32_t)vkCode };

	if (!hook)
		return 0;
	hook(0, WM_KEYDOWN, (intptr_t)&key);
	hook(0, WM_KEYUP, (intptr_t)&key);
	return 1;
}
