#!/usr/bin/env bash
# Starts the stand-in phone and fax server (stubs/QuavaNorServer) in the background and the
# stand-in Outlook with the add-in and the sample contacts (or the contacts file given), reading
# ribbon commands from standard input; the server stops when Outlook quits. Builds when not built;
# starts Xvfb when no display is set.
set -e
cd "$(dirname "$0")/.."
[ -f stubs/Outlook/bin/Debug/net48/Outlook.exe ] || dotnet build BellaRex.slnx -nologo -v q >&2
mono stubs/QuavaNorServer/bin/Debug/net48/QuavaNorServer.exe &
server=$!
trap 'kill $server ${xvfb:-}' EXIT
export PATH="$PWD/stubs/bin:$PATH" MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ]; then
    display=99
    while [ -e /tmp/.X$display-lock ]; do display=$((display + 1)); done
    Xvfb :$display -nolisten tcp >/dev/null 2>&1 &
    xvfb=$!
    export DISPLAY=:$display
    sleep 1
fi
mono stubs/Outlook/bin/Debug/net48/Outlook.exe "${1:-stubs/Outlook/contacts.json}"
