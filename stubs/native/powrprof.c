/* Stand-in for the OS's Powrprof.dll, which this OS lacks: SetSuspendState logs the request and
   answers success. Built by stubs/HostApi/HostApi.csproj as libPowrprof.so. */
#include <stdio.h>

int SetSuspendState(int hibernate, int forceCritical, int disableWakeEvent)
{
    fprintf(stderr, "Powrprof: SetSuspendState(hibernate=%d, forceCritical=%d, disableWakeEvent=%d) -> success\n",
            hibernate, forceCritical, disableWakeEvent);
    fflush(stderr);
    return 1;
}
