/*
 * Stand-in for the Windows libraries the program calls (user32.dll, kernel32's private profile
 * calls, winmm.dll's volume and mute, Helper.dll), for running it under Mono on an X server.
 * One shared object, installed as libuser32.so, libkernel32.so, libwinmm.so and libHelper.so,
 * so the mute flag that SendMessage toggles is the one that winmm's mixer reads.
 *
 * Windows are the X server's top-level windows; always on top is _NET_WM_STATE_ABOVE in a window's
 * _NET_WM_STATE, which the listening thread applies itself as a window manager would. Power, lock
 * and helper calls only report on stderr what was asked.
 */
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>
#include <X11/keysym.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef int BOOL;
typedef uint32_t UINT;
typedef uint16_t WCHAR;
typedef intptr_t HWND;

typedef struct { int32_t left, top, right, bottom; } RECT;
typedef struct { int32_t x, y; } POINT;
typedef struct { UINT length, flags, showCmd; POINT ptMin, ptMax; RECT rcNormal; } WINDOWPLACEMENT;
typedef struct {
	UINT cbSize; RECT rcWindow, rcClient; UINT dwStyle, dwExStyle, dwWindowStatus;
	UINT cxWindowBorders, cyWindowBorders; uint16_t atomWindowType, wCreatorVersion;
} WINDOWINFO;

/* ---------------------------------------------------------------- X connection */

static pthread_mutex_t lock;
static pthread_once_t once = PTHREAD_ONCE_INIT;
static Display *dpy;
static int x_error;
static XErrorHandler previous_handler;
static Atom net_wm_state, net_wm_state_above, wm_state;
static pthread_t listener;

static void *listen_events(void *unused);

static int on_error(Display *d, XErrorEvent *e)
{
	if (d == dpy) {
		x_error = e->error_code;
		return 0;
	}
	return previous_handler ? previous_handler(d, e) : 0;
}

static void init(void)
{
	pthread_mutexattr_t attr;
	pthread_mutexattr_init(&attr);
	pthread_mutexattr_settype(&attr, PTHREAD_MUTEX_RECURSIVE);
	pthread_mutex_init(&lock, &attr);
	dpy = XOpenDisplay(NULL);
	previous_handler = XSetErrorHandler(on_error);
	if (!dpy)
		return;
	net_wm_state = XInternAtom(dpy, "_NET_WM_STATE", False);
	net_wm_state_above = XInternAtom(dpy, "_NET_WM_STATE_ABOVE", False);
	wm_state = XInternAtom(dpy, "WM_STATE", False);
	XSelectInput(dpy, DefaultRootWindow(dpy), SubstructureNotifyMask);
	pthread_create(&listener, NULL, listen_events, NULL);
}

static Display *enter(void)
{
	pthread_once(&once, init);
	pthread_mutex_lock(&lock);
	x_error = 0;
	return dpy;
}

static void leave(void)
{
	pthread_mutex_unlock(&lock);
}

/* The child of the root window that holds w, or 0. */
static Window toplevel(Window w)
{
	Window root, parent, *children;
	unsigned int n;

	while (w) {
		x_error = 0;
		if (!XQueryTree(dpy, w, &root, &parent, &children, &n) || x_error)
			return 0;
		if (children)
			XFree(children);
		if (parent == root)
			return w;
		w = parent;
	}
	return 0;
}

static BOOL geometry(Window w, RECT *r, int *viewable)
{
	XWindowAttributes a;

	x_error = 0;
	if (!w || !XGetWindowAttributes(dpy, w, &a) || x_error)
		return 0;
	r->left = a.x;
	r->top = a.y;
	r->right = a.x + a.width;
	r->bottom = a.y + a.height;
	if (viewable)
		*viewable = a.map_state == IsViewable;
	return 1;
}

/* ---------------------------------------------------------------- always on top */

/* The atoms of w's property, or NULL; *n is their count. */
static Atom *atoms_of(Window w, Atom property, Atom type_wanted, unsigned long *n)
{
	Atom type;
	int format;
	unsigned long after;
	unsigned char *data = NULL;

	*n = 0;
	x_error = 0;
	if (XGetWindowProperty(dpy, w, property, 0, 64, False, type_wanted, &type, &format, n, &after,
		&data) != Success || x_error)
		return NULL;
	return (Atom *) data;
}

static int has_above(Window w)
{
	unsigned long n, i;
	Atom *atoms = atoms_of(w, net_wm_state, XA_ATOM, &n);
	int found = 0;

	for (i = 0; i < n; i++)
		found |= atoms[i] == net_wm_state_above;
	if (atoms)
		XFree(atoms);
	return found;
}

/* The window at or below w that a window manager manages (it has WM_STATE), or 0. */
static Window managed(Window w)
{
	Window root, parent, *children = NULL, found = 0;
	unsigned int n = 0, i;
	unsigned long count;
	Atom *atoms = atoms_of(w, wm_state, AnyPropertyType, &count);

	if (atoms) {
		XFree(atoms);
		return w;
	}
	if (XQueryTree(dpy, w, &root, &parent, &children, &n) && !x_error)
		for (i = 0; i < n && !found; i++)
			found = managed(children[i]);
	if (children)
		XFree(children);
	return found;
}

/* The window that carries the state of top-level window w: the client in a window manager's frame,
 * else w itself. */
static Window client_of(Window w)
{
	Window client = managed(w);

	return client ? client : w;
}

/* Whether _NET_WM_STATE_ABOVE is on w, on one of its ancestors below the root, or on the client of
 * the top-level window that holds it. */
static int above(Window w)
{
	Window top = toplevel(w), root, parent, *children;
	unsigned int n;

	for (; w; w = parent) {
		if (has_above(w))
			return 1;
		if (w == top || !XQueryTree(dpy, w, &root, &parent, &children, &n) || x_error)
			break;
		if (children)
			XFree(children);
	}
	return top && has_above(client_of(top));
}

/* Asks for the state as Form.TopMost does: a _NET_WM_STATE message to the root window. */
static void request_above(Window w, int add)
{
	XEvent e;

	memset(&e, 0, sizeof(e));
	e.xclient.type = ClientMessage;
	e.xclient.window = w;
	e.xclient.message_type = net_wm_state;
	e.xclient.format = 32;
	e.xclient.data.l[0] = add;                                /* _NET_WM_STATE_ADD or _REMOVE */
	e.xclient.data.l[1] = net_wm_state_above;
	XSendEvent(dpy, DefaultRootWindow(dpy), False,
		SubstructureRedirectMask | SubstructureNotifyMask, &e);
}

/* Applies such a message as a window manager would; where one runs, it does the same. */
static void apply_above(XClientMessageEvent *m)
{
	unsigned long n, i, count = 0;
	Atom *atoms, *list;
	int had;

	if (m->message_type != net_wm_state || (m->data.l[0] != 0 && m->data.l[0] != 1)
		|| (m->data.l[1] != (long) net_wm_state_above && m->data.l[2] != (long) net_wm_state_above))
		return;
	atoms = atoms_of(m->window, net_wm_state, XA_ATOM, &n);
	had = 0;
	list = calloc(n + 1, sizeof(Atom));
	for (i = 0; i < n; i++) {
		if (atoms[i] == net_wm_state_above)
			had = 1;
		else
			list[count++] = atoms[i];
	}
	if (m->data.l[0])
		list[count++] = net_wm_state_above;
	if (had != m->data.l[0] && !x_error)
		XChangeProperty(dpy, m->window, net_wm_state, XA_ATOM, 32, PropModeReplace,
			(unsigned char *) list, count);
	if (atoms)
		XFree(atoms);
	free(list);
}

/* ---------------------------------------------------------------- window states */

enum { SHOW_NORMAL = 1, SHOW_MINIMIZED = 2, SHOW_MAXIMIZED = 3 };

struct state { Window w; int show, was_maximized; RECT normal; };
static struct state states[512];
static int state_count;

static struct state *state_of(Window w)
{
	int i;

	for (i = 0; i < state_count; i++)
		if (states[i].w == w)
			return &states[i];
	if (state_count == (int) (sizeof(states) / sizeof(states[0])))
		return NULL;
	memset(&states[state_count], 0, sizeof(states[0]));
	states[state_count].w = w;
	states[state_count].show = SHOW_NORMAL;
	return &states[state_count++];
}

static void move_resize(Window w, RECT r)
{
	int width = r.right - r.left, height = r.bottom - r.top;

	XMoveResizeWindow(dpy, w, r.left, r.top, width > 0 ? width : 1, height > 0 ? height : 1);
}

static void maximize(Window w, struct state *s)
{
	RECT screen = { 0, 0, DisplayWidth(dpy, DefaultScreen(dpy)), DisplayHeight(dpy, DefaultScreen(dpy)) };

	if (s->show == SHOW_NORMAL)
		geometry(w, &s->normal, NULL);
	XMapRaised(dpy, w);
	move_resize(w, screen);
	s->show = SHOW_MAXIMIZED;
}

static void minimize(Window w, struct state *s)
{
	if (s->show == SHOW_MINIMIZED)
		return;
	if (s->show == SHOW_NORMAL)
		geometry(w, &s->normal, NULL);
	s->was_maximized = s->show == SHOW_MAXIMIZED;
	XUnmapWindow(dpy, w);
	s->show = SHOW_MINIMIZED;
}

/* A minimized window comes back as it was before; a maximized one goes to its normal rectangle. */
static void restore(Window w, struct state *s)
{
	if (s->show == SHOW_MINIMIZED) {
		XMapRaised(dpy, w);
		if (s->was_maximized) {
			s->show = SHOW_MAXIMIZED;
			return;
		}
	}
	if (s->show != SHOW_NORMAL)
		move_resize(w, s->normal);
	s->show = SHOW_NORMAL;
}

/* ---------------------------------------------------------------- user32: windows */

HWND GetForegroundWindow(void)
{
	Display *d = enter();
	Window focus = 0, root, child = 0;
	int revert, rx, ry, wx, wy;
	unsigned int mask;

	if (d) {
		XGetInputFocus(d, &focus, &revert);
		if (focus == None || focus == PointerRoot) {
			XQueryPointer(d, DefaultRootWindow(d), &root, &child, &rx, &ry, &wx, &wy, &mask);
			focus = child;
		} else
			focus = toplevel(focus);
	}
	leave();
	return (HWND) focus;
}

BOOL SetForegroundWindow(HWND hWnd)
{
	Display *d = enter();
	Window w = d ? toplevel((Window) hWnd) : 0;

	if (w) {
		XRaiseWindow(d, w);
		XSetInputFocus(d, w, RevertToPointerRoot, CurrentTime);
		XSync(d, False);
	}
	leave();
	return w != 0 && !x_error;
}

BOOL BringWindowToTop(HWND hWnd)
{
	Display *d = enter();
	Window w = d ? toplevel((Window) hWnd) : 0;

	if (w) {
		XRaiseWindow(d, w);
		XSync(d, False);
	}
	leave();
	return w != 0;
}

BOOL IsWindow(HWND hWnd)
{
	Display *d = enter();
	RECT r;
	BOOL ok = d && geometry((Window) hWnd, &r, NULL);

	leave();
	return ok;
}

BOOL IsWindowVisible(HWND hWnd)
{
	Display *d = enter();
	RECT r;
	int viewable = 0;

	if (d)
		geometry((Window) hWnd, &r, &viewable);
	leave();
	return viewable;
}

BOOL GetWindowRect(HWND hWnd, RECT *rect)
{
	Display *d = enter();
	BOOL ok = d && geometry(toplevel((Window) hWnd), rect, NULL);

	leave();
	return ok;
}

BOOL GetWindowPlacement(HWND hWnd, WINDOWPLACEMENT *p)
{
	Display *d = enter();
	Window w = d ? toplevel((Window) hWnd) : 0;
	struct state *s = w ? state_of(w) : NULL;
	BOOL ok = s && geometry(w, &p->rcNormal, NULL);

	if (ok) {
		p->flags = s->was_maximized ? 2 : 0;
		p->showCmd = s->show;
		p->ptMin.x = p->ptMin.y = p->ptMax.x = p->ptMax.y = -1;
		if (s->show != SHOW_NORMAL)
			p->rcNormal = s->normal;
	}
	leave();
	return ok;
}

BOOL GetWindowInfo(HWND hWnd, WINDOWINFO *info)
{
	Display *d = enter();
	Window w = d ? toplevel((Window) hWnd) : 0;
	int viewable = 0;
	BOOL ok = w && geometry(w, &info->rcWindow, &viewable);

	if (ok) {
		info->rcClient = info->rcWindow;
		info->dwStyle = viewable ? 0x10000000 : 0;         /* WS_VISIBLE */
		info->dwExStyle = above((Window) hWnd) ? 0x00000008 : 0;   /* WS_EX_TOPMOST */
		info->dwWindowStatus = 0;
		info->cxWindowBorders = info->cyWindowBorders = 0;
		info->atomWindowType = info->wCreatorVersion = 0;
	}
	leave();
	return ok;
}

BOOL SetWindowPos(HWND hWnd, HWND after, int x, int y, int cx, int cy, UINT flags)
{
	Display *d = enter();
	Window w = d ? toplevel((Window) hWnd) : 0;
	struct state *s = w ? state_of(w) : NULL;
	RECT r;

	if (s && geometry(w, &r, NULL)) {
		if (!(flags & 0x0002)) {                          /* SWP_NOMOVE */
			r.right += x - r.left;
			r.bottom += y - r.top;
			r.left = x;
			r.top = y;
		}
		if (!(flags & 0x0001)) {                          /* SWP_NOSIZE */
			r.right = r.left + cx;
			r.bottom = r.top + cy;
		}
		if ((flags & 0x0003) != 0x0003) {
			move_resize(w, r);
			if (s->show == SHOW_MAXIMIZED)
				s->show = SHOW_NORMAL;
		}
		if (!(flags & 0x0004)) {                          /* SWP_NOZORDER */
			if (after == -1 || after == -2)                   /* HWND_TOPMOST, HWND_NOTOPMOST */
				request_above(client_of(w), after == -1);
			if (after != -2)
				XRaiseWindow(d, w);
		}
		if (flags & 0x0040) {                             /* SWP_SHOWWINDOW */
			XMapWindow(d, w);
			if (s->show == SHOW_MINIMIZED)
				s->show = SHOW_NORMAL;
		}
		XSync(d, False);
	}
	leave();
	return s != NULL && !x_error;
}

BOOL ShowWindow(HWND hWnd, int cmd)
{
	Display *d = enter();
	Window w = d ? toplevel((Window) hWnd) : 0;
	struct state *s = w ? state_of(w) : NULL;
	int was_visible = 0;
	RECT r;

	if (s) {
		geometry(w, &r, &was_visible);
		if (cmd == 9)                                         /* SW_RESTORE */
			restore(w, s);
		else
			XMapWindow(d, w);
		XSync(d, False);
	}
	leave();
	return was_visible;
}

typedef BOOL (*WNDENUMPROC)(HWND, intptr_t);

BOOL EnumWindows(WNDENUMPROC callback, intptr_t lParam)
{
	Display *d = enter();
	Window root, parent, *children = NULL;
	unsigned int n = 0, i;
	HWND *list;

	if (d)
		XQueryTree(d, DefaultRootWindow(d), &root, &parent, &children, &n);
	list = calloc(n + 1, sizeof(HWND));
	for (i = 0; i < n; i++)
		list[i] = (HWND) children[n - 1 - i];              /* top of the stack first */
	if (children)
		XFree(children);
	leave();

	for (i = 0; i < n; i++)
		if (!callback(list[i], lParam))
			break;
	free(list);
	return 1;
}

int GetClassName(HWND hWnd, char *name, int size)
{
	Display *d = enter();
	Window w = d ? toplevel((Window) hWnd) : 0;
	XClassHint hint = { NULL, NULL };
	int length = 0;

	if (size > 0)
		name[0] = 0;
	if (w && XGetClassHint(d, w, &hint) && hint.res_class && size > 0) {
		strncpy(name, hint.res_class, size - 1);
		name[size - 1] = 0;
		length = strlen(name);
	}
	if (hint.res_name)
		XFree(hint.res_name);
	if (hint.res_class)
		XFree(hint.res_class);
	leave();
	return length;
}

uint32_t GetWindowThreadProcessId(HWND hWnd, uint32_t *pid)
{
	if (pid)
		*pid = getpid();
	return 1;
}

BOOL AttachThreadInput(uint32_t attach, uint32_t to, BOOL on)
{
	return 1;
}

/* ---------------------------------------------------------------- volume and mute */

static uint32_t volume = 0x80008000;
static int muted;

intptr_t SendMessage(HWND hWnd, UINT msg, uintptr_t wParam, intptr_t lParam)
{
	Display *d;
	Window w;
	struct state *s;
	UINT command = (UINT) wParam & 0xFFF0;

	if (msg == 0x0319) {                                      /* WM_APPCOMMAND */
		if (((lParam >> 16) & 0x0FFF) == 8)                   /* APPCOMMAND_VOLUME_MUTE */
			muted = !muted;
		return 1;
	}
	if (msg != 0x0112)                                        /* WM_SYSCOMMAND */
		return 0;
	if (command == 0xF010 || command == 0xF000 || command == 0xF140) {
		fprintf(stderr, "winstub: WM_SYSCOMMAND %s for window %ld\n",
			command == 0xF010 ? "SC_MOVE" : command == 0xF000 ? "SC_SIZE" : "SC_SCREENSAVE", (long) hWnd);
		return 0;
	}

	d = enter();
	w = d ? toplevel((Window) hWnd) : 0;
	s = w ? state_of(w) : NULL;
	if (s) {
		if (command == 0xF030)
			maximize(w, s);
		else if (command == 0xF020)
			minimize(w, s);
		else if (command == 0xF120)
			restore(w, s);
		XSync(d, False);
	}
	leave();
	return 0;
}

UINT waveOutGetVolume(intptr_t device, uint32_t *value)
{
	*value = volume;
	return 0;
}

UINT waveOutSetVolume(intptr_t device, uint32_t value)
{
	volume = value;
	return 0;
}

UINT mixerOpen(intptr_t *mixer, UINT id, intptr_t callback, intptr_t instance, UINT flags)
{
	*mixer = 1;
	return 0;
}

UINT mixerClose(intptr_t mixer)
{
	return 0;
}

/* The structures as mmsystem.h declares them, byte-packed; a cbStruct of another size is refused,
 * as winmm refuses it (MMSYSERR_INVALPARAM). */

/* MIXERLINEA: the one line, the speakers, with its id at dwLineID. */
UINT mixerGetLineInfoA(intptr_t mixer, uint32_t *line, UINT flags)
{
	if (line[0] != 20 + sizeof(void *) + 144)
		return 11;
	line[3] = 0xFFFF0000;
	return 0;
}

/* MIXERLINECONTROLSA: the one control, the mute switch, written to pamxctrl's dwControlID. */
struct __attribute__((packed)) line_controls { uint32_t cbStruct, dwLineID, dwControlType, cControls, cbmxctrl; uint32_t *pamxctrl; };

UINT mixerGetLineControlsA(intptr_t mixer, struct line_controls *controls, UINT flags)
{
	if (controls->cbStruct != sizeof(*controls) || controls->cbmxctrl != 148)   /* MIXERCONTROLA */
		return 11;
	if (controls->dwControlType != 0x20010002)
		return 1024;                                          /* MIXERR_INVALCONTROL */
	controls->pamxctrl[1] = 1;
	controls->pamxctrl[2] = 0x20010002;
	return 0;
}

struct __attribute__((packed)) control_details { uint32_t cbStruct, dwControlID, cChannels; void *cMultipleItems; uint32_t cbDetails; int32_t *paDetails; };

UINT mixerGetControlDetailsA(intptr_t mixer, struct control_details *details, UINT flags)
{
	if (details->cbStruct != sizeof(*details))
		return 11;
	if (details->dwControlID != 1)
		return 1024;
	details->paDetails[0] = muted;
	return 0;
}

/* ---------------------------------------------------------------- power, lock, helper */

BOOL LockWorkStation(void)
{
	fprintf(stderr, "winstub: LockWorkStation\n");
	return 1;
}

BOOL ExitWindowsEx(UINT flags, UINT reason)
{
	fprintf(stderr, "winstub: ExitWindowsEx(%u, %u)\n", flags, reason);
	return 1;
}

BOOL FlashWindow(HWND hWnd, BOOL invert)
{
	fprintf(stderr, "winstub: FlashWindow for window %ld\n", (long) hWnd);
	return 1;
}

void X4(UINT command)
{
	fprintf(stderr, "winstub: Helper X4(%u)\n", command);
}

/* ---------------------------------------------------------------- hotkeys */

struct hotkey { HWND hwnd; int id; UINT mods, vk; KeyCode code; unsigned int mask; };
static struct hotkey hotkeys[256];
static int hotkey_count;

static KeySym keysym_of(UINT vk)
{
	static const struct { UINT vk; KeySym sym; } keys[] = {
		{ 0x08, XK_BackSpace }, { 0x09, XK_Tab }, { 0x0D, XK_Return }, { 0x13, XK_Pause },
		{ 0x1B, XK_Escape }, { 0x20, XK_space }, { 0x21, XK_Prior }, { 0x22, XK_Next },
		{ 0x23, XK_End }, { 0x24, XK_Home }, { 0x25, XK_Left }, { 0x26, XK_Up },
		{ 0x27, XK_Right }, { 0x28, XK_Down }, { 0x2C, XK_Print }, { 0x2D, XK_Insert },
		{ 0x2E, XK_Delete }, { 0x6A, XK_KP_Multiply }, { 0x6B, XK_KP_Add }, { 0x6D, XK_KP_Subtract },
		{ 0x6E, XK_KP_Decimal }, { 0x6F, XK_KP_Divide }, { 0xBA, XK_semicolon }, { 0xBB, XK_equal },
		{ 0xBC, XK_comma }, { 0xBD, XK_minus }, { 0xBE, XK_period }, { 0xBF, XK_slash },
		{ 0xC0, XK_grave }, { 0xDB, XK_bracketleft }, { 0xDC, XK_backslash },
		{ 0xDD, XK_bracketright }, { 0xDE, XK_apostrophe },
	};
	size_t i;

	if ((vk >= '0' && vk <= '9') || (vk >= 'A' && vk <= 'Z'))
		return vk >= 'A' ? XK_a + (vk - 'A') : XK_0 + (vk - '0');
	if (vk >= 0x60 && vk <= 0x69)
		return XK_KP_0 + (vk - 0x60);
	if (vk >= 0x70 && vk <= 0x87)
		return XK_F1 + (vk - 0x70);
	for (i = 0; i < sizeof(keys) / sizeof(keys[0]); i++)
		if (keys[i].vk == vk)
			return keys[i].sym;
	return NoSymbol;
}

/* Posts WM_HOTKEY to the registering window, as Mono's X11 driver takes a posted message. */
static void post_hotkey(struct hotkey *h)
{
	XEvent e;

	memset(&e, 0, sizeof(e));
	e.xclient.type = ClientMessage;
	e.xclient.window = (Window) h->hwnd;
	e.xclient.message_type = XInternAtom(dpy, "_SWF_PostMessageAtom", False);
	e.xclient.format = 32;
	e.xclient.data.l[0] = h->hwnd;
	e.xclient.data.l[1] = 0x0312;                             /* WM_HOTKEY */
	e.xclient.data.l[2] = h->id;
	e.xclient.data.l[3] = (long) ((h->vk << 16) | h->mods);
	XSendEvent(dpy, (Window) h->hwnd, False, NoEventMask, &e);
	XFlush(dpy);
}

/* Hotkeys and always-on-top requests, from the stand-in's first use on; the library is built
   nodelete, so that Mono unloading it at exit does not pull this thread's code away. */
static void *listen_events(void *unused)
{
	XEvent e;
	int i;

	for (;;) {
		enter();
		while (XPending(dpy)) {
			XNextEvent(dpy, &e);
			if (e.type == ClientMessage)
				apply_above(&e.xclient);
			if (e.type != KeyPress)
				continue;
			for (i = 0; i < hotkey_count; i++)
				if (hotkeys[i].code == e.xkey.keycode
					&& hotkeys[i].mask == (e.xkey.state & (ShiftMask | ControlMask | Mod1Mask | Mod4Mask)))
					post_hotkey(&hotkeys[i]);
		}
		leave();
		usleep(5000);
	}
	return NULL;
}

BOOL RegisterHotKey(HWND hWnd, int id, UINT mods, UINT vk)
{
	Display *d = enter();
	struct hotkey h = { hWnd, id, mods & 0x0F, vk, 0, 0 };
	KeySym sym = keysym_of(vk);
	BOOL ok = 0;
	int i;

	h.code = d && sym != NoSymbol ? XKeysymToKeycode(d, sym) : 0;
	h.mask = (mods & 0x1 ? Mod1Mask : 0) | (mods & 0x2 ? ControlMask : 0)
		| (mods & 0x4 ? ShiftMask : 0) | (mods & 0x8 ? Mod4Mask : 0);
	if (h.code && hotkey_count < (int) (sizeof(hotkeys) / sizeof(hotkeys[0]))) {
		ok = 1;
		for (i = 0; i < hotkey_count; i++)
			if ((hotkeys[i].code == h.code && hotkeys[i].mask == h.mask)
				|| (hotkeys[i].hwnd == hWnd && hotkeys[i].id == id))
				ok = 0;
	}
	if (ok) {
		XGrabKey(d, h.code, h.mask, DefaultRootWindow(d), False, GrabModeAsync, GrabModeAsync);
		XSync(d, False);
		ok = !x_error;                                        /* BadAccess: another client has it */
	}
	if (ok)
		hotkeys[hotkey_count++] = h;
	leave();
	return ok;
}

BOOL UnregisterHotKey(HWND hWnd, int id)
{
	Display *d = enter();
	BOOL ok = 0;
	int i;

	for (i = 0; i < hotkey_count; i++) {
		if (hotkeys[i].hwnd == hWnd && hotkeys[i].id == id) {
			XUngrabKey(d, hotkeys[i].code, hotkeys[i].mask, DefaultRootWindow(d));
			XSync(d, False);
			hotkeys[i] = hotkeys[--hotkey_count];
			ok = 1;
			break;
		}
	}
	leave();
	return ok;
}

/* ToAscii: the character of a letter, digit or OEM key on the US layout, unshifted. */
int ToAscii(UINT vk, UINT scan, const uint8_t *state, char *buffer, UINT flags)
{
	static const char *oem = ";=,-./`";                       /* 0xBA..0xC0 */
	char c = 0;

	if ((vk >= '0' && vk <= '9') || vk == ' ')
		c = (char) vk;
	else if (vk >= 'A' && vk <= 'Z')
		c = (char) (vk - 'A' + 'a');
	else if (vk >= 0xBA && vk <= 0xC0)
		c = oem[vk - 0xBA];
	else if (vk >= 0xDB && vk <= 0xDE)
		c = "[\\]'"[vk - 0xDB];
	else if (vk == 0xE2)
		c = '\\';
	if (!c)
		return 0;
	buffer[0] = c;
	buffer[1] = 0;
	return 1;
}

/* ---------------------------------------------------------------- kernel32: private profiles */

/* An INI file as UTF-16 lines; the file that IniFile makes is UTF-16LE with a BOM. */
struct profile { WCHAR **lines; int count; };

static char *utf8_path(const WCHAR *path)
{
	size_t n = 0, i;
	char *out;

	while (path[n])
		n++;
	out = malloc(n * 3 + 1);
	for (i = 0, n = 0; path[i]; i++) {
		uint32_t c = path[i];
		if (c >= 0xD800 && c < 0xDC00 && path[i + 1] >= 0xDC00 && path[i + 1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (path[++i] - 0xDC00);
		if (c == '\\')
			c = '/';
		if (c < 0x80)
			out[n++] = (char) c;
		else if (c < 0x800) {
			out[n++] = (char) (0xC0 | (c >> 6));
			out[n++] = (char) (0x80 | (c & 0x3F));
		} else if (c < 0x10000) {
			out[n++] = (char) (0xE0 | (c >> 12));
			out[n++] = (char) (0x80 | ((c >> 6) & 0x3F));
			out[n++] = (char) (0x80 | (c & 0x3F));
		} else {
			out[n++] = (char) (0xF0 | (c >> 18));
			out[n++] = (char) (0x80 | ((c >> 12) & 0x3F));
			out[n++] = (char) (0x80 | ((c >> 6) & 0x3F));
			out[n++] = (char) (0x80 | (c & 0x3F));
		}
	}
	out[n] = 0;
	return out;
}

static size_t wlen(const WCHAR *s)
{
	size_t n = 0;

	while (s[n])
		n++;
	return n;
}

static WCHAR *wcopy(const WCHAR *s, size_t n)
{
	WCHAR *out = malloc((n + 1) * sizeof(WCHAR));

	memcpy(out, s, n * sizeof(WCHAR));
	out[n] = 0;
	return out;
}

static void profile_load(struct profile *p, const WCHAR *path)
{
	char *name = utf8_path(path);
	FILE *f = fopen(name, "rb");
	unsigned char *data = NULL;
	long size = 0, i, start, n = 0;
	WCHAR *text;

	p->lines = NULL;
	p->count = 0;
	free(name);
	if (!f)
		return;
	fseek(f, 0, SEEK_END);
	size = ftell(f);
	fseek(f, 0, SEEK_SET);
	data = malloc(size + 2);
	size = (long) fread(data, 1, size, f);
	fclose(f);

	text = malloc((size + 1) * sizeof(WCHAR));
	if (size >= 2 && data[0] == 0xFF && data[1] == 0xFE) {
		for (i = 2; i + 1 < size; i += 2)
			text[n++] = (WCHAR) (data[i] | (data[i + 1] << 8));
	} else {
		for (i = 0; i < size; i++)
			text[n++] = data[i];
	}
	free(data);

	p->lines = malloc((n + 1) * sizeof(WCHAR *));
	for (i = 0, start = 0; i <= n; i++) {
		if (i == n || text[i] == '\n') {
			long end = i;
			if (end > start && text[end - 1] == '\r')
				end--;
			if (i < n || end > start)
				p->lines[p->count++] = wcopy(text + start, end - start);
			start = i + 1;
		}
	}
	free(text);
}

static void profile_save(struct profile *p, const WCHAR *path)
{
	char *name = utf8_path(path);
	FILE *f = fopen(name, "wb");
	int i;
	size_t j;

	free(name);
	if (!f)
		return;
	fputc(0xFF, f);
	fputc(0xFE, f);
	for (i = 0; i < p->count; i++) {
		for (j = 0; p->lines[i][j]; j++) {
			fputc(p->lines[i][j] & 0xFF, f);
			fputc(p->lines[i][j] >> 8, f);
		}
		fwrite("\r\0\n\0", 1, 4, f);
	}
	fclose(f);
}

static void profile_free(struct profile *p)
{
	int i;

	for (i = 0; i < p->count; i++)
		free(p->lines[i]);
	free(p->lines);
}

static WCHAR lower(WCHAR c)
{
	return c >= 'A' && c <= 'Z' ? c + 32 : c;
}

/* Whether s[from, to) equals name, ignoring case and surrounding blanks. */
static int same_name(const WCHAR *s, size_t from, size_t to, const WCHAR *name)
{
	size_t n = wlen(name), i;

	while (from < to && (s[from] == ' ' || s[from] == '\t'))
		from++;
	while (to > from && (s[to - 1] == ' ' || s[to - 1] == '\t'))
		to--;
	if (to - from != n)
		return 0;
	for (i = 0; i < n; i++)
		if (lower(s[from + i]) != lower(name[i]))
			return 0;
	return 1;
}

static int section_header(const WCHAR *line, size_t *end)
{
	size_t i = 0, n = wlen(line);

	while (i < n && (line[i] == ' ' || line[i] == '\t'))
		i++;
	if (i == n || line[i] != '[')
		return -1;
	for (*end = i + 1; *end < n && line[*end] != ']'; (*end)++)
		;
	return (int) i + 1;
}

/* The line of key in section, or -1; *section_end is the line after the section's last line. */
static int profile_find(struct profile *p, const WCHAR *section, const WCHAR *key, int *section_end)
{
	int i, in_section = 0, found = -1;
	size_t end;

	*section_end = -1;
	for (i = 0; i < p->count; i++) {
		int start = section_header(p->lines[i], &end);
		if (start >= 0) {
			if (in_section)
				break;
			in_section = same_name(p->lines[i], start, end, section);
			continue;
		}
		if (!in_section)
			continue;
		*section_end = i + 1;
		if (found < 0) {
			WCHAR *eq = p->lines[i];
			size_t k = 0;
			while (eq[k] && eq[k] != '=')
				k++;
			if (eq[k] == '=' && same_name(eq, 0, k, key))
				found = i;
		}
	}
	if (in_section && *section_end < 0)
		*section_end = i;
	return found;
}

UINT GetPrivateProfileStringW(const WCHAR *section, const WCHAR *key, const WCHAR *def,
	WCHAR *buffer, UINT size, const WCHAR *path)
{
	struct profile p;
	int line, section_end;
	static const WCHAR empty[1] = { 0 };
	const WCHAR *value = def ? def : empty;
	size_t from = 0, to, n;

	if (size == 0)
		return 0;
	profile_load(&p, path);
	line = profile_find(&p, section, key, &section_end);
	to = wlen(value);
	if (line >= 0) {
		value = p.lines[line];
		while (value[from] != '=')
			from++;
		from++;
		to = wlen(value);
		while (from < to && (value[from] == ' ' || value[from] == '\t'))
			from++;
		while (to > from && (value[to - 1] == ' ' || value[to - 1] == '\t'))
			to--;
	}
	n = to - from < size - 1 ? to - from : size - 1;
	memcpy(buffer, value + from, n * sizeof(WCHAR));
	buffer[n] = 0;
	profile_free(&p);
	return (UINT) n;
}

BOOL WritePrivateProfileStringW(const WCHAR *section, const WCHAR *key, const WCHAR *value,
	const WCHAR *path)
{
	struct profile p;
	int line, section_end, i;
	size_t nk = wlen(key), nv = wlen(value);
	WCHAR *entry = malloc((nk + nv + 2) * sizeof(WCHAR));

	memcpy(entry, key, nk * sizeof(WCHAR));
	entry[nk] = '=';
	memcpy(entry + nk + 1, value, nv * sizeof(WCHAR));
	entry[nk + nv + 1] = 0;

	profile_load(&p, path);
	p.lines = realloc(p.lines, (p.count + 2) * sizeof(WCHAR *));
	line = profile_find(&p, section, key, &section_end);
	if (line >= 0) {
		free(p.lines[line]);
		p.lines[line] = entry;
	} else {
		if (section_end < 0) {
			size_t ns = wlen(section);
			WCHAR *header = malloc((ns + 3) * sizeof(WCHAR));
			header[0] = '[';
			memcpy(header + 1, section, ns * sizeof(WCHAR));
			header[ns + 1] = ']';
			header[ns + 2] = 0;
			p.lines[p.count++] = header;
			section_end = p.count;
		}
		for (i = p.count; i > section_end; i--)
			p.lines[i] = p.lines[i - 1];
		p.lines[section_end] = entry;
		p.count++;
	}
	profile_save(&p, path);
	profile_free(&p);
	return 1;
}
