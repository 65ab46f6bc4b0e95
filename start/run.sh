#!/usr/bin/env bash
# Starts the content server (stubs/ContentServer) beside the program (the widgets' example needs none), then the named
# scene; stops the server on exit.
# usage: start/run.sh main|mainMobile|editor|widgets [--platform NAME] [--url URL] [--installed PKG[,PKG]]
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build App.sln -v q -nologo >&2
if [ "${1:-}" != widgets ]; then
    dotnet stubs/ContentServer/bin/Debug/net10.0/ContentServer.dll --config src/StreamingAssets/config.xml >&2 &
    server=$!
    trap 'kill $server 2>/dev/null' EXIT
    sleep 1
fi
dotnet start/bin/Debug/net10.0/Start.dll "$@"
