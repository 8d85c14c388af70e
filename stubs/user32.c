/*
 * Stand-in for user32.dll, Windows' window manager library, which these machines lack.
 * It holds only the imports of Eyefinder's actions menu that a run under Mono reaches and that
 * Mono's own fallback lacks. It installs no hook: each function returns its "nothing" value, so
 * the menu opens without the hook that paints its frame on Windows.
 * The build compiles it where the OS isn't Windows; Eyefinder.dll.config maps it in.
 */

unsigned int GetWindowThreadProcessId(void *window, int *processId)
{
	return 0;
}

void *SetWindowsHookEx(int hookId, void *callback, void *module, unsigned int threadId)
{
	return 0;
}
