/*
 * Stand-in for the device's native coredll.dll, built into libcoredll.so (Mono resolves
 * "coredll.dll" to it). Only the calls that Mtd and TextStatBar make: this machine has no
 * taskbar, SIP button or soft keyboard window, so FindWindow finds none; SendMessage answers
 * the two edit-control messages of TextStatBar from the text box's Text and SelectionStart,
 * reached through Mono's embedding API.
 */
#include <stdint.h>
#include <mono/metadata/appdomain.h>
#include <mono/metadata/class.h>
#include <mono/metadata/image.h>
#include <mono/metadata/object.h>

#define EM_LINEINDEX    0xBB
#define EM_LINEFROMCHAR 0xC9

intptr_t FindWindow(const char *className, const char *windowName)
{
	return 0;
}

int ShowWindow(intptr_t hwnd, int cmdShow)
{
	return hwnd != 0;
}

static MonoObject *property(MonoObject *obj, const char *name)
{
	MonoClass *klass = mono_object_get_class(obj);
	MonoProperty *prop = NULL;
	while (klass && !(prop = mono_class_get_property_from_name(klass, name)))
		klass = mono_class_get_parent(klass);
	return prop ? mono_property_get_value(prop, obj, NULL, NULL) : NULL;
}

int SendMessage(intptr_t hwnd, int msg, int wParam, int lParam)
{
	MonoImage *forms = mono_image_loaded("System.Windows.Forms");
	if (!forms) return 0;
	MonoClass *control = mono_class_from_name(forms, "System.Windows.Forms", "Control");
	MonoMethod *fromHandle = mono_class_get_method_from_name(control, "FromHandle", 1);
	void *args[1] = { &hwnd };
	MonoObject *box = mono_runtime_invoke(fromHandle, NULL, args, NULL);
	if (!box) return 0;

	MonoString *text = (MonoString *)property(box, "Text");
	int caret = *(int *)mono_object_unbox(property(box, "SelectionStart"));
	mono_unichar2 *chars = text ? mono_string_chars(text) : NULL;
	int length = text ? mono_string_length(text) : 0;
	int pos = (wParam < 0 || wParam > length) ? caret : wParam;
	if (pos > length) pos = length;

	int i, line = 0, start = 0;
	for (i = 0; i < pos; i++)
		if (chars[i] == '\n') { line++; start = i + 1; }
	if (msg == EM_LINEFROMCHAR) return line;
	if (msg == EM_LINEINDEX) return start;
	return 0;
}
