#!/bin/sh
# STAND-IN del server degli aggiornamenti: serve su 127.0.0.1 il file versione remoto (Version.txt,
# versione piu' alta di quella del programma) e un setup innocuo (TotalStationSetup.exe, compilato
# qui con mcs: un .exe gestito si avvia anche sotto Mono, uno script scaricato no, non e' eseguibile).
# Uso: stubs/UpdateServer/serve.sh [porta]   (porta predefinita 8765 = g_UrlAggiornamento)
set -e
PORTA=${1:-8765}
DIR=$(cd "$(dirname "$0")" && pwd)
WWW=$(mktemp -d)
cp "$DIR/Version.txt" "$WWW/"
mcs -nologo -out:"$WWW/TotalStationSetup.exe" "$DIR/TotalStationSetup.cs"
cd "$WWW"
exec python3 -m http.server "$PORTA" --bind 127.0.0.1
