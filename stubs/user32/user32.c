/*
 * Stand-in for Windows' user32.dll, which can't be had off Windows. It holds only SetParent, which
 * GXVideoServer's SetParentWindow calls through DllImport("user32.dll"); Mono finds this library as
 * libuser32.so beside the calling assembly. There are no real windows: it keeps each window's
 * parent, returns the previous one (a fixed desktop handle for a window that had none), and returns
 * NULL with ERROR_INVALID_WINDOW_HANDLE for a null window.
 */
#include <errno.h>
#include <pthread.h>
#include <stddef.h>

#define DESKTOP_WINDOW ((void *)0x10010)
#define ERROR_INVALID_WINDOW_HANDLE 1400
#define MAX_WINDOWS 4096

static struct { void *child; void *parent; } links[MAX_WINDOWS];
static int link_count;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

void *SetParent(void *child, void *new_parent)
{
	void *previous = DESKTOP_WINDOW;
	int i;

	if (child == NULL) {
		errno = ERROR_INVALID_WINDOW_HANDLE;
		return NULL;
	}
	if (new_parent == NULL)
		new_parent = DESKTOP_WINDOW;

	pthread_mutex_lock(&lock);
	for (i = 0; i < link_count && links[i].child != child; i++)
		;
	if (i < link_count)
		previous = links[i].parent;
	else if (link_count < MAX_WINDOWS)
		links[link_count++].child = child;
	if (i < link_count)
		links[i].parent = new_parent;
	pthread_mutex_unlock(&lock);
	return previous;
}
