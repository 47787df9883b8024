/*
 * Stand-in for Windows' user32.dll, which this machine does not have. It holds the members
 * that MessageManager's own methods call: one message queue for the whole process, and a value
 * per window and index for SetWindowLong, where GWL_WNDPROC keeps the window procedure that
 * DispatchMessage calls. Built as libuser32.so beside the assemblies that call user32.dll.
 */
#include <stdint.h>
#include <string.h>

#define QUEUE_SIZE 10000
#define LONG_SLOTS 256
#define PM_REMOVE 1
#define GWL_WNDPROC (-4)
#define WM_QUIT 0x0012
#define WM_KEYFIRST 0x0100
#define WM_KEYLAST 0x0108

/* Laid out as MessageManager.MSG. */
typedef struct
{
	void *hwnd;
	int message;
	intptr_t wParam;
	intptr_t lParam;
	int time;
	int pt_x;
	int pt_y;
} MSG;

typedef intptr_t (*WNDPROC)(void *hWnd, int msg, intptr_t wParam, intptr_t lParam);

static MSG queue[QUEUE_SIZE];
static int queued = 0;

static struct { void *hWnd; int index; intptr_t value; } longs[LONG_SLOTS];
static int longCount = 0;

int PostMessage(void *hWnd, int msg, intptr_t wParam, intptr_t lParam)
{
	if (queued == QUEUE_SIZE)
		return 0;
	memset(&queue[queued], 0, sizeof(MSG));
	queue[queued].hwnd = hWnd;
	queue[queued].message = msg;
	queue[queued].wParam = wParam;
	queue[queued].lParam = lParam;
	queued++;
	return 1;
}

void PostQuitMessage(int exitCode)
{
	PostMessage(0, WM_QUIT, exitCode, 0);
}

int PeekMessage(MSG *msg, void *hWnd, int msgMin, int msgMax, int remove)
{
	int i;
	for (i = 0; i < queued; i++)
	{
		if (hWnd != 0 && queue[i].hwnd != hWnd)
			continue;
		if ((msgMin != 0 || msgMax != 0) && (queue[i].message < msgMin || queue[i].message > msgMax))
			continue;
		*msg = queue[i];
		if (remove & PM_REMOVE)
		{
			memmove(&queue[i], &queue[i + 1], (queued - i - 1) * sizeof(MSG));
			queued--;
		}
		return 1;
	}
	return 0;
}

int TranslateMessage(const MSG *msg)
{
	return msg->message >= WM_KEYFIRST && msg->message <= WM_KEYLAST;
}

/* The value kept for a window and index, or NULL where none is. */
static intptr_t *Find(void *hWnd, int index)
{
	int i;
	for (i = 0; i < longCount; i++)
		if (longs[i].hWnd == hWnd && longs[i].index == index)
			return &longs[i].value;
	return 0;
}

intptr_t SetWindowLongPtr(void *hWnd, int index, intptr_t value)
{
	intptr_t *kept = Find(hWnd, index);
	intptr_t previous;
	if (kept)
	{
		previous = *kept;
		*kept = value;
		return previous;
	}
	if (longCount == LONG_SLOTS)
		return 0;
	longs[longCount].hWnd = hWnd;
	longs[longCount].index = index;
	longs[longCount].value = value;
	longCount++;
	return 0;
}

intptr_t SetWindowLong(void *hWnd, int index, intptr_t value)
{
	return SetWindowLongPtr(hWnd, index, value);
}

intptr_t DispatchMessage(const MSG *msg)
{
	intptr_t *kept = Find(msg->hwnd, GWL_WNDPROC);
	WNDPROC proc = kept ? (WNDPROC)*kept : 0;
	return proc ? proc(msg->hwnd, msg->message, msg->wParam, msg->lParam) : 0;
}
