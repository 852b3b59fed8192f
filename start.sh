#!/bin/sh
# Starts ShortcutEditor under Mono with the Windows shell stand-in (run ./test.sh or the build
# steps of README.md first). Settings and the log are kept in ~/.config/ShortcutEditor, the
# folder the program runs in. Without a display it runs inside xvfb-run.
here="$(cd "$(dirname "$0")" && pwd)"
data="$HOME/.config/ShortcutEditor"
mkdir -p "$data"
cd "$data"
export LD_LIBRARY_PATH="$here/stubs/winshell/lib${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
export MONO_IOMAP=all
export PATH="$here/stubs/bin:$PATH"
if [ -z "$DISPLAY" ]; then
    exec xvfb-run -a -s "-screen 0 1280x800x24" mono "$here/src/ShortcutEditor/bin/Release/net48/ShortcutEditor.exe" "$@"
fi
exec mono "$here/src/ShortcutEditor/bin/Release/net48/ShortcutEditor.exe" "$@"
