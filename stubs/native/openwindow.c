/* Stand-in for the web page's script (not that script): the game's MarketingButtonLinkController
   calls openWindow(url) from "__Internal"; this prints the address that the page would open. */
#include <stdio.h>

void openWindow(const char *url)
{
	printf("[open] %s\n", url);
	fflush(stdout);
}
