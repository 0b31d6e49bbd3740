/*
 * Stand-in for Windows' user32.dll, which the program calls for the game window (MajesticFishing.NativeGame).
 * It does the same work on X11 windows: window handles are X11 window ids, found by their title.
 * Mono loads it as libuser32.so from the program's folder:
 *   gcc -shared -fPIC -o <bin folder>/libuser32.so stubs/user32/user32.c -lX11
 */
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <stdint.h>
#include <string.h>

typedef struct { int left, top, right, bottom; } RECT;

static Display *display;
static XErrorHandler previous;
static int failed;

static int note_error(Display *d, XErrorEvent *e) { (void)d; (void)e; failed = 1; return 0; }

/* X errors (a window that is gone, say) fail the call instead of ending the process. */
static int begin(void)
{
    if (!display && !(display = XOpenDisplay(NULL))) return 0;
    failed = 0;
    previous = XSetErrorHandler(note_error);
    return 1;
}

static int end(void)
{
    XSync(display, False);
    XSetErrorHandler(previous);
    return !failed;
}

static Window find(Window window, const char *title)
{
    char *name = NULL;
    Window root, parent, *children = NULL, found = 0;
    unsigned int count = 0;
    if (XFetchName(display, window, &name) && name) {
        found = strcmp(name, title) == 0 ? window : 0;
        XFree(name);
        if (found) return found;
    }
    if (XQueryTree(display, window, &root, &parent, &children, &count)) {
        for (unsigned int i = 0; i < count && !found; i++) found = find(children[i], title);
        if (children) XFree(children);
    }
    return found;
}

intptr_t FindWindow(const char *class_name, const char *title)
{
    (void)class_name;
    if (!title || !begin()) return 0;
    Window found = find(DefaultRootWindow(display), title);
    return end() ? (intptr_t)found : 0;
}

int GetWindowRect(intptr_t hwnd, RECT *rect)
{
    XWindowAttributes attributes;
    Window child;
    int x = 0, y = 0;
    if (!hwnd || !begin()) return 0;
    if (XGetWindowAttributes(display, (Window)hwnd, &attributes))
        XTranslateCoordinates(display, (Window)hwnd, attributes.root, -attributes.border_width, -attributes.border_width, &x, &y, &child);
    if (!end()) return 0;
    rect->left = x;
    rect->top = y;
    rect->right = x + attributes.width + 2 * attributes.border_width;
    rect->bottom = y + attributes.height + 2 * attributes.border_width;
    return 1;
}

/* Moves and sizes the window's outer frame, as GetWindowRect reads it; no activation or z-order
   change happens, as the program asks. */
int SetWindowPos(intptr_t hwnd, intptr_t insert_after, int x, int y, int width, int height, unsigned int flags)
{
    XWindowAttributes attributes;
    (void)insert_after;
    (void)flags;
    if (!hwnd || !begin()) return 0;
    if (XGetWindowAttributes(display, (Window)hwnd, &attributes))
        XMoveResizeWindow(display, (Window)hwnd, x, y, (unsigned int)(width - 2 * attributes.border_width), (unsigned int)(height - 2 * attributes.border_width));
    return end();
}

/* Maps and raises the window; the result tells whether it was visible before. */
int ShowWindow(intptr_t hwnd, int command)
{
    XWindowAttributes attributes;
    int visible = 0;
    (void)command;
    if (!hwnd || !begin()) return 0;
    if (XGetWindowAttributes(display, (Window)hwnd, &attributes)) visible = attributes.map_state == IsViewable;
    XMapRaised(display, (Window)hwnd);
    return end() && visible;
}

int SetForegroundWindow(intptr_t hwnd)
{
    if (!hwnd || !begin()) return 0;
    XRaiseWindow(display, (Window)hwnd);
    XSetInputFocus(display, (Window)hwnd, RevertToParent, CurrentTime);
    return end();
}
