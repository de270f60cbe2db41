#!/bin/sh
# Plain stand-in for the document compare programs the EZD add-in starts next to its binaries
# (diffpdf.exe for PDF, skryptDoPorownaniaPlikow.vbs for the rest; neither is in the repo). It
# records that both documents were handed over: a report in ${EZD_COMPARE_DIR:-/tmp/ezd-compare}
# with the two paths, their sizes and SHA-256 sums, and a unified diff when both are text.
dir="${EZD_COMPARE_DIR:-/tmp/ezd-compare}"
mkdir -p "$dir"
report="$dir/$(date +%Y%m%d%H%M%S%N)_$(basename "$0").txt"
{
  echo "program: $(basename "$0")"
  for f in "$1" "$2"; do
    echo "file: $f"
    echo "size: $(wc -c < "$f")"
    echo "sha256: $(sha256sum "$f" | cut -d' ' -f1)"
  done
  if grep -Iq . "$1" 2>/dev/null && grep -Iq . "$2" 2>/dev/null; then
    echo "diff:"
    diff -u "$1" "$2"
  fi
} > "$report" 2>&1
echo "$report"
