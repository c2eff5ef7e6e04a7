#!/bin/bash
# STAND-IN dello strumento: crea con socat la coppia di pseudo-terminali /tmp/ttyTS0 (porta da
# indicare nel profilo del programma) <-> /tmp/ttyTS1 (capo dello strumento) e vi avvia instrument.py.
# Uso: stubs/Instrument/start.sh <geomax|pentax|topcon|nikon> <file dati> <file registro>
# Porte diverse: TS_PORTA=/tmp/ttyA TS_PORTA_STRUMENTO=/tmp/ttyB stubs/Instrument/start.sh ...
set -e
DIR=$(cd "$(dirname "$0")" && pwd)
BIN=$(cd "$DIR/../.." && pwd)/bin
PORTA=${TS_PORTA:-/tmp/ttyTS0}
LATO=${TS_PORTA_STRUMENTO:-/tmp/ttyTS1}
[ $# -eq 3 ] || { echo "uso: $0 <geomax|pentax|topcon|nikon> <file dati> <file registro>"; exit 1; }
# linee modem della pseudo-tty per la SerialPort di Mono (vedi ptymodem.c)
mkdir -p "$BIN"
[ -f "$BIN/libptymodem.so" ] || cc -shared -fPIC -o "$BIN/libptymodem.so" "$DIR/ptymodem.c" -ldl
socat pty,raw,echo=0,link="$PORTA" pty,raw,echo=0,link="$LATO" &
SOCAT=$!
trap 'kill $SOCAT 2>/dev/null' EXIT INT TERM
for i in $(seq 50); do [ -e "$LATO" ] && break; sleep 0.1; done
echo "Porta del profilo: $PORTA"
echo "Avvio del programma: LD_PRELOAD=$BIN/libptymodem.so MONO_IOMAP=all mono $BIN/TotalStation.exe"
python3 "$DIR/instrument.py" "$1" "$LATO" "$2" "$3"
