/* Stand-in for the Windows C runtime msvcr70.dll: the one function the program imports.
   _fpreset puts the floating-point environment back to its default state. */
#include <fenv.h>

int _fpreset(void)
{
    return fesetenv(FE_DFL_ENV);
}
