/* Stands in for the iOS device's native side that the app binds with DllImport("__Internal"): the
   Calsazo_Plugin_* and Calsazo_WebView_* functions of the native web view (iOSPlugin, iOSWebView).
   A view keeps its state (URL history, loading, visibility) and calls back by the names it was
   given through the player's UnitySendMessage(listener, callback, message). There is no page engine: a
   load starts at once and finishes on the next tick of the player (UnityStandIn_Update, once a frame),
   unless stopped first; only a finished load enters the history (a new page) or moves in it (back,
   forward). Built by iOSWebView.targets into libiOSWebView.so. */
#include <stdlib.h>
#include <string.h>

typedef void (*SendMessageFn)(const char *object, const char *method, const char *message);

enum { INIT, STARTED, FINISHED, CANCEL, CALLBACKS };
enum { HISTORY = 64, SCHEMES = 8 };

typedef struct View {
    char *listener, *callbacks[CALLBACKS], *history[HISTORY], *schemes[SCHEMES], *loadingUrl;
    int count, index, target, schemeCount, loading, loadTick, visible;
    struct View *next;
} View;

static SendMessageFn unitySendMessage;
static View *views;
static int ticks;

static char *copy(const char *s) { return s ? strdup(s) : NULL; }
static void set(char **field, const char *s) { free(*field); *field = copy(s); }

static void send(View *v, int callback, const char *message)
{
    if (unitySendMessage && v->listener && v->callbacks[callback])
        unitySendMessage(v->listener, v->callbacks[callback], message ? message : "");
}

static const char *current(View *v) { return v->index >= 0 ? v->history[v->index] : NULL; }

/* A load of the history entry target, or of a new page (target -1). */
static void start(View *v, int target, const char *url)
{
    v->loading = 1;
    v->loadTick = ticks;
    v->target = target;
    set(&v->loadingUrl, url);
    send(v, STARTED, url);
}

/* A new page drops the forward history and becomes the current entry. */
static void finish(View *v)
{
    v->loading = 0;
    if (v->target >= 0)
    {
        v->index = v->target;
        return;
    }
    while (v->count > v->index + 1) free(v->history[--v->count]);
    if (v->count == HISTORY)
    {
        free(v->history[0]);
        memmove(v->history, v->history + 1, (HISTORY - 1) * sizeof(char *));
        v->count--;
    }
    v->history[v->count++] = v->loadingUrl;
    v->loadingUrl = NULL;
    v->index = v->count - 1;
}

/* The player's side: it hands in UnitySendMessage when it loads the library, and ticks it once a frame. */
void UnityStandIn_SetSendMessage(SendMessageFn fn) { unitySendMessage = fn; }

void UnityStandIn_Update(void)
{
    for (View *v = views; v; v = v->next)
        if (v->loading && v->loadTick < ticks)
        {
            finish(v);
            send(v, FINISHED, current(v));
        }
    ticks++;
}

/* Calsazo_Plugin_*: every plugin's listener object. */
void Calsazo_Plugin_SetListenerName(View *v, const char *name) { set(&v->listener, name); }

View *Calsazo_WebView_Instantiate(void)
{
    View *v = calloc(1, sizeof(View));
    v->index = -1;
    v->next = views;
    views = v;
    return v;
}

/* The native view is made and ready. */
void Calsazo_WebView_Setup(View *v) { send(v, INIT, ""); }

void Calsazo_WebView_SetInitCallback(View *v, const char *name) { set(&v->callbacks[INIT], name); }
void Calsazo_WebView_SetPageStartedCallback(View *v, const char *name) { set(&v->callbacks[STARTED], name); }
void Calsazo_WebView_SetPageFinishedCallback(View *v, const char *name) { set(&v->callbacks[FINISHED], name); }
void Calsazo_WebView_SetCancelCallback(View *v, const char *name) { set(&v->callbacks[CANCEL], name); }

void Calsazo_WebView_SetVisibility(View *v, int value) { v->visible = value; }

void Calsazo_WebView_Forward(View *v)
{
    if (v->index < v->count - 1) start(v, v->index + 1, v->history[v->index + 1]);
}

void Calsazo_WebView_Back(View *v)
{
    if (v->index > 0) start(v, v->index - 1, v->history[v->index - 1]);
}

void Calsazo_WebView_Stop(View *v) { v->loading = 0; }

/* Nothing is drawn: the view's frame is not kept. */
void Calsazo_WebView_ChangeInsets(View *v, int top, int left, int width, int height) { }

/* An address with a registered scheme is a message from the page's script, not a page: it does not load (the
   app listens to no script). Otherwise it loads as a new page. */
void Calsazo_WebView_LoadUrl(View *v, const char *url)
{
    const char *colon = strchr(url, ':');
    for (int i = 0; colon && i < v->schemeCount; i++)
        if (strlen(v->schemes[i]) == (size_t)(colon - url) && strncmp(url, v->schemes[i], colon - url) == 0)
            return;
    start(v, -1, url);
}

void Calsazo_WebView_Show(View *v) { v->visible = 1; }
void Calsazo_WebView_Hide(View *v) { v->visible = 0; }

/* Only the current entry stays. */
void Calsazo_WebView_ClearHistory(View *v)
{
    for (int i = 0; i < v->count; i++)
        if (i != v->index) free(v->history[i]);
    if (v->index >= 0) v->history[0] = v->history[v->index];
    v->count = v->index >= 0 ? 1 : 0;
    v->index = v->count - 1;
}

void Calsazo_WebView_AddUrlScheme(View *v, const char *name)
{
    if (v->schemeCount < SCHEMES) v->schemes[v->schemeCount++] = copy(name);
}

/* The host's side: the page of the view on screen with its place in the history (`show`), and a link of that
   page followed as a tap on it does (`follow`): it loads as any load, calling back. */
const char *UnityStandIn_Shown(int *page, int *pages)
{
    for (View *v = views; v; v = v->next)
        if (v->visible && v->index >= 0)
        {
            *page = v->index + 1;
            *pages = v->count;
            return current(v);
        }
    return NULL;
}

int UnityStandIn_Follow(const char *url)
{
    for (View *v = views; v; v = v->next)
        if (v->visible)
        {
            Calsazo_WebView_LoadUrl(v, url);
            return 1;
        }
    return 0;
}
