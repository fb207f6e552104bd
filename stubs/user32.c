/* Stand-in for the Windows hotkey service of user32.dll; not Windows.
 * Built to stubs/libuser32.so by stubs/setup; Mono finds it for [DllImport("user32")] on LD_LIBRARY_PATH.
 * Both calls answer success: there is no global keyboard hook here, so no WM_HOTKEY ever follows. */
int RegisterHotKey(void *hWnd, int id, unsigned int fsModifiers, unsigned int vk)
{
    (void)hWnd; (void)id; (void)fsModifiers; (void)vk;
    return 1;
}

int UnregisterHotKey(void *hWnd, int id)
{
    (void)hWnd; (void)id;
    return 1;
}
