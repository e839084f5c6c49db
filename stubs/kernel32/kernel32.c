/* Stand-in for kernel32.dll's GetShortPathName, which Zebra5 calls (ClassUtils.Long2Short) for the
   restore command line. Paths here have no short form, so the long path is copied as it is.
   As on Windows it returns the length copied, the size needed when the buffer is too small, or 0
   when the path does not exist. Built as libkernel32.so; Zebra5.exe.config maps kernel32.dll to it. */
#include <string.h>
#include <unistd.h>

int GetShortPathName(const char *long_path, char *short_path, int size)
{
	size_t n;
	if (long_path == NULL || access(long_path, F_OK) != 0)
		return 0;
	n = strlen(long_path);
	if ((int)n + 1 > size)
		return (int)n + 1;
	memcpy(short_path, long_path, n + 1);
	return (int)n;
}
