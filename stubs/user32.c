/*
 * Stand-in for Windows' user32.dll (the calls ExLib.WinAPI.WinAPI makes), built as libuser32.so.
 * The windows are the X server's top-level windows (the root's children, in stacking order),
 * and a window's handle is its X window id.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <X11/extensions/XRes.h>

#define GW_HWNDNEXT 2

typedef struct { int left, top, right, bottom; } RECT;

static Display *display(void)
{
	static Display *dpy;
	if (!dpy)
		dpy = XOpenDisplay(NULL);
	return dpy;
}

/* The top-level windows, bottom first. */
static Window *top_levels(Display *dpy, unsigned int *n)
{
	Window root, parent, *children = NULL;
	if (!XQueryTree(dpy, DefaultRootWindow(dpy), &root, &parent, &children, n))
		*n = 0;
	return children;
}

/* The top-level window that holds w, or 0 when w is the root or no window. */
static Window top_level_of(Display *dpy, Window w)
{
	Window root, parent, *children;
	unsigned int n;
	while (w) {
		if (!XQueryTree(dpy, w, &root, &parent, &children, &n))
			return 0;
		if (children)
			XFree(children);
		if (parent == root)
			return w;
		w = parent;
	}
	return 0;
}

intptr_t GetForegroundWindow(void)
{
	Display *dpy = display();
	Window focus, root, child;
	int revert, rx, ry, wx, wy;
	unsigned int mask;
	if (!dpy)
		return 0;
	XGetInputFocus(dpy, &focus, &revert);
	if (focus == PointerRoot || focus == None || focus == DefaultRootWindow(dpy)) {
		/* Focus follows the pointer: the top-level window under it. */
		if (!XQueryPointer(dpy, DefaultRootWindow(dpy), &root, &child, &rx, &ry, &wx, &wy, &mask))
			return 0;
		return (intptr_t)child;
	}
	return (intptr_t)top_level_of(dpy, focus);
}

int GetWindowThreadProcessId(unsigned int hwnd, int *pid)
{
	Display *dpy = display();
	XResClientIdSpec spec;
	XResClientIdValue *ids = NULL;
	long count = 0, i;
	int found = 0;
	*pid = 0;
	if (!dpy || !hwnd)
		return 0;
	spec.client = hwnd;
	spec.mask = XRES_CLIENT_ID_PID_MASK;
	if (XResQueryClientIds(dpy, 1, &spec, &count, &ids) != Success)
		return 0;
	for (i = 0; i < count && !found; i++) {
		pid_t p = XResGetClientPid(&ids[i]);
		if (p > 0) {
			*pid = p;
			found = 1;
		}
	}
	XResClientIdsDestroy(count, ids);
	return *pid;
}

int FindWindow(const char *className, const char *windowName)
{
	Display *dpy = display();
	unsigned int n, i;
	Window *w, found = 0;
	char *name;
	(void)className;
	if (!dpy)
		return 0;
	w = top_levels(dpy, &n);
	for (i = n; i > 0 && !found; i--) {
		if (!windowName) {
			found = w[i - 1];
		} else if (XFetchName(dpy, w[i - 1], &name)) {
			if (strcmp(name, windowName) == 0)
				found = w[i - 1];
			XFree(name);
		}
	}
	if (w)
		XFree(w);
	return (int)found;
}

int GetWindow(unsigned int hwnd, int cmd)
{
	Display *dpy = display();
	unsigned int n, i;
	Window *w, next = 0;
	if (!dpy || cmd != GW_HWNDNEXT)
		return 0;
	w = top_levels(dpy, &n);
	for (i = 1; i < n; i++) {
		if (w[i] == hwnd) {
			next = w[i - 1];
			break;
		}
	}
	if (w)
		XFree(w);
	return (int)next;
}

int GetParent(unsigned int hwnd)
{
	Display *dpy = display();
	Window root, parent, *children;
	unsigned int n;
	if (!dpy || !XQueryTree(dpy, hwnd, &root, &parent, &children, &n))
		return 0;
	if (children)
		XFree(children);
	return parent == root ? 0 : (int)parent;
}

int IsWindowVisible(unsigned int hwnd)
{
	Display *dpy = display();
	XWindowAttributes a;
	if (!dpy || !XGetWindowAttributes(dpy, hwnd, &a))
		return 0;
	return a.map_state == IsViewable;
}

int GetWindowRect(unsigned int hwnd, RECT *rect)
{
	Display *dpy = display();
	XWindowAttributes a;
	Window child;
	int x, y;
	if (!dpy || !XGetWindowAttributes(dpy, hwnd, &a))
		return 0;
	XTranslateCoordinates(dpy, hwnd, a.root, 0, 0, &x, &y, &child);
	rect->left = x;
	rect->top = y;
	rect->right = x + a.width;
	rect->bottom = y + a.height;
	return 1;
}
