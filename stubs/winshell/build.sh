#!/bin/sh
# Builds the Windows shell stand-in (winshell.c) into lib/, with one link for each library name
# that the program and Mono's COM interop ask for.
set -e
cd "$(dirname "$0")"
mkdir -p lib
gcc -shared -fPIC -O2 -Wall -Wno-unused-parameter -o lib/libwinshell.so winshell.c -lgdiplus -lpthread
cd lib
for name in shell32 Shell32 shlwapi ole32 kernel32 user32 User32; do
    ln -sf libwinshell.so "lib$name.so"
    ln -sf libwinshell.so "$name.dll"
done
ln -sf libwinshell.so Shell32.DLL
