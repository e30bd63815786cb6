/* Stand-in for the store's native review dialog that GamePlay calls as DisplayReviewController. */
#include <stdio.h>

int DisplayReviewController(void) {
	puts("review: the store's review dialog is asked for");
	fflush(stdout);
	return 1;
}
