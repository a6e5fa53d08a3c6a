/* Stand-in for the one user32 function the screen calls (LockWindowUpdate), which Mono does not
   provide: built as libUser32.dll.so, the name Mono probes for "User32.dll". Freezing redraws is
   only an optimisation, so it does nothing and reports success. */
int LockWindowUpdate(void *hWndLock)
{
    (void)hWndLock;
    return 1;
}
