#!/bin/sh
# Builds the program, the Windows shell stand-in and the tests, then runs the tests under Mono
# in a virtual display. The runner's results go to test-results.xml.
set -e
cd "$(dirname "$0")"
stubs/winshell/build.sh
dotnet build -c Release -nologo -v quiet tests/ShortcutEditor.Tests/ShortcutEditor.Tests.csproj
packages=$(dotnet nuget locals global-packages --list | sed 's/^[^:]*: *//')
export LD_LIBRARY_PATH="$PWD/stubs/winshell/lib" MONO_IOMAP=all PATH="$PWD/stubs/bin:$PATH"
TMPDIR=$(mktemp -d)
# The folder tree's deletes go to a trash in that folder.
XDG_DATA_HOME="$TMPDIR"
export TMPDIR XDG_DATA_HOME
chmod 755 "$TMPDIR"
xvfb-run -a -s "-screen 0 1280x800x24" \
    mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/ShortcutEditor.Tests/bin/Release/net48/ShortcutEditor.Tests.dll -noshadow -xml test-results.xml "$@"
