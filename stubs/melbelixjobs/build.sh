#!/bin/sh
# Compila lo stand-in di melbelixjobs.dll con il compilatore C della macchina.
# Mono cerca [DllImport("melbelixjobs.dll")] anche come libmelbelixjobs.so accanto all'assembly.
# Uso: build.sh [cartella di uscita]   (predefinita: <radice>/bin)
set -e
cd "$(dirname "$0")"
OUT="${1:-../../bin}"
mkdir -p "$OUT"
${CC:-cc} -shared -fPIC -O2 -Wall -fvisibility=hidden -o "$OUT/libmelbelixjobs.so" melbelixjobs.c -lm
