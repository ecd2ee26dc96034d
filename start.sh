#!/usr/bin/env bash
# Starts WC_FileRecovery under Mono, building it first where needed. Run ./test.sh once before,
# on a new machine, to install Mono with Windows Forms, libgdiplus and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build src -c Release --nologo -v q >/dev/null

# The code joins paths with backslashes, and reads the Windows variables homedrive and homepath
# for the folder that File > Open starts in.
export MONO_IOMAP=all homedrive= homepath="$HOME"
exec mono src/bin/Release/net48/WC_FileRecovery.exe
