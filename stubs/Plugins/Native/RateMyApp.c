/* Stand-in for the iOS native rating dialog: prints what the dialog would show. The answer goes back as UserFeedback(button number). */
#include <stdio.h>

void _RateMyApp(const char *title, const char *message, const char *cancel, const char *label1, const char *label2)
{
	printf("[%s]\n%s\n0: %s | 1: %s | 2: %s\n", title, message, cancel, label1, label2);
	fflush(stdout);
}
