/* Stand-in for Apple's Cocoa framework library: the one entry point the program imports by path. */

/* Loads Cocoa for a program not started as an app bundle; here there is nothing to load, so it succeeds. */
signed char NSApplicationLoad(void)
{
	return 1;
}

/* Foundation's uncaught-exception handler: none is installed here. */
void *NSGetUncaughtExceptionHandler(void)
{
	return 0;
}
