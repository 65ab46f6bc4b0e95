/* Stands in for the iOS device's native side that the app binds with DllImport("__Internal"): the
   Calsazo_Plugin_* and Calsazo_WebView_* functions of the native web view (iOSPlugin, iOSWebView).
   A view keeps its state (URL history, loading, visibility, settings) and calls back by the names it was
   given through the player's UnitySendMessage(listener, callback, message). There is no page engine: a
   load starts at once and finishes on the next tick of the player (UnityStandIn_Update, once a frame),
   unless stopped first; only a finished load enters the history (a new page) or moves in it (back,
   forward). Scripts are not run. Built by iOSWebView.targets into libiOSWebView.so. */
#include <stdlib.h>
#include <string.h>

typedef void (*SendMessageFn)(const char *object, const char *method, const char *message);

enum { INIT, STARTED, ERROR, PROGRESS, FINISHED, BACK, FORWARD, JS, JS_EVALUATED, INSETS, CANCEL, CALLBACKS };
enum { HISTORY = 64, SCHEMES = 8 };

typedef struct View {
    char *listener, *callbacks[CALLBACKS], *history[HISTORY], *schemes[SCHEMES], *userAgent, *loadingUrl;
    int count, index, target, schemeCount, loading, loadTick;
    int visible, cancelable, interactable, logConsole, insets[4], scroll[2];
    float color[4];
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
char *Calsazo_Plugin_GetListenerName(View *v) { return copy(v->listener); }
void Calsazo_Plugin_SetListenerName(View *v, const char *name) { set(&v->listener, name); }

View *Calsazo_WebView_Instantiate(void)
{
    View *v = calloc(1, sizeof(View));
    v->index = -1;
    v->interactable = 1;
    v->userAgent = copy("Mozilla/5.0 (iPhone; CPU iPhone OS like Mac OS X) AppleWebKit (KHTML, like Gecko) Mobile");
    v->next = views;
    views = v;
    return v;
}

/* The native view is made and ready. */
void Calsazo_WebView_Setup(View *v) { send(v, INIT, ""); }

void Calsazo_WebView_SetInitCallback(View *v, const char *name) { set(&v->callbacks[INIT], name); }
void Calsazo_WebView_SetPageStartedCallback(View *v, const char *name) { set(&v->callbacks[STARTED], name); }
void Calsazo_WebView_SetPageErrorCallback(View *v, const char *name) { set(&v->callbacks[ERROR], name); }
void Calsazo_WebView_SetPageProgressChangedCallback(View *v, const char *name) { set(&v->callbacks[PROGRESS], name); }
void Calsazo_WebView_SetPageFinishedCallback(View *v, const char *name) { set(&v->callbacks[FINISHED], name); }
void Calsazo_WebView_SetBackChangedCallback(View *v, const char *name) { set(&v->callbacks[BACK], name); }
void Calsazo_WebView_SetForwardChangedCallback(View *v, const char *name) { set(&v->callbacks[FORWARD], name); }
void Calsazo_WebView_SetJavaScriptCallback(View *v, const char *name) { set(&v->callbacks[JS], name); }
void Calsazo_WebView_SetJavaScriptEvaluatedCallback(View *v, const char *name) { set(&v->callbacks[JS_EVALUATED], name); }
void Calsazo_WebView_SetInsetsChangedCallback(View *v, const char *name) { set(&v->callbacks[INSETS], name); }
void Calsazo_WebView_SetCancelCallback(View *v, const char *name) { set(&v->callbacks[CANCEL], name); }

int Calsazo_WebView_CanGoBack(View *v) { return v->index > 0; }
int Calsazo_WebView_CanGoForward(View *v) { return v->index < v->count - 1; }
int Calsazo_WebView_IsLoading(View *v) { return v->loading; }

void Calsazo_WebView_SetBackgroundColor(View *v, float r, float g, float b, float a)
{
    v->color[0] = r; v->color[1] = g; v->color[2] = b; v->color[3] = a;
}

char *Calsazo_WebView_GetUserAgent(View *v) { return copy(v->userAgent); }
void Calsazo_WebView_SetUserAgent(View *v, const char *agent) { set(&v->userAgent, agent); }

/* Without a page engine, the content is laid out to the view's size. */
int Calsazo_WebView_GetContentWidth(View *v) { return v->insets[2]; }
int Calsazo_WebView_GetContentHeight(View *v) { return v->insets[3]; }

int Calsazo_WebView_GetVisibility(View *v) { return v->visible; }
void Calsazo_WebView_SetVisibility(View *v, int value) { v->visible = value; }
int Calsazo_WebView_GetCancelable(View *v) { return v->cancelable; }
void Calsazo_WebView_SetCancelable(View *v, int value) { v->cancelable = value; }
int Calsazo_WebView_GetInteractable(View *v) { return v->interactable; }
void Calsazo_WebView_SetInteractable(View *v, int value) { v->interactable = value; }
int Calsazo_WebView_GetLogConsoleMessages(View *v) { return v->logConsole; }
void Calsazo_WebView_SetLogConsoleMessages(View *v, int value) { v->logConsole = value; }

void Calsazo_WebView_Forward(View *v)
{
    if (v->index < v->count - 1) start(v, v->index + 1, v->history[v->index + 1]);
}

void Calsazo_WebView_Back(View *v)
{
    if (v->index > 0) start(v, v->index - 1, v->history[v->index - 1]);
}

void Calsazo_WebView_Reload(View *v)
{
    if (v->index >= 0) start(v, v->index, current(v));
}

void Calsazo_WebView_Stop(View *v) { v->loading = 0; }

void Calsazo_WebView_ChangeInsets(View *v, int top, int left, int width, int height)
{
    v->insets[0] = top; v->insets[1] = left; v->insets[2] = width; v->insets[3] = height;
}

void Calsazo_WebView_SetScrollPosition(View *v, int x, int y) { v->scroll[0] = x; v->scroll[1] = y; }

/* No page engine: scripts are not run. */
void Calsazo_WebView_EvaluateJavascript(View *v, const char *script) { }
void Calsazo_WebView_ExecuteJavascript(View *v, const char *script) { }

/* An address with a registered scheme is a message from the page's script, not a page: it goes to the
   JavaScript callback. Otherwise it loads as a new page. */
void Calsazo_WebView_LoadUrl(View *v, const char *url)
{
    const char *colon = strchr(url, ':');
    for (int i = 0; colon && i < v->schemeCount; i++)
        if (strlen(v->schemes[i]) == (size_t)(colon - url) && strncmp(url, v->schemes[i], colon - url) == 0)
        {
            send(v, JS, url);
            return;
        }
    start(v, -1, url);
}

void Calsazo_WebView_LoadHtml(View *v, const char *baseUrl, const char *html) { Calsazo_WebView_LoadUrl(v, baseUrl); }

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

void Calsazo_WebView_RemoveUrlScheme(View *v, const char *name)
{
    for (int i = 0; i < v->schemeCount; i++)
        if (strcmp(v->schemes[i], name) == 0)
        {
            free(v->schemes[i]);
            v->schemes[i] = v->schemes[--v->schemeCount];
            return;
        }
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
