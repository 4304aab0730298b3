#!/bin/sh
# Stands in for the speed-test program RenvevikSpeedTest.exe: in its working directory it resets both
# result files to 0, then writes the figures (Mbit/s) given in SPEEDTEST_UPLOAD and SPEEDTEST_DOWNLOAD.
download='c:\OBSCommand\download.txt'
upload='c:\OBSCommand\upload.txt'
printf 0 > "$download"
printf 0 > "$upload"
if [ -z "$SPEEDTEST_DOWNLOAD" ] || [ -z "$SPEEDTEST_UPLOAD" ]; then
    echo "speed test: SPEEDTEST_DOWNLOAD and SPEEDTEST_UPLOAD are not set, no figure written" >&2
    exit 1
fi
sleep 1
printf %s "$SPEEDTEST_UPLOAD" > "$upload"
printf %s "$SPEEDTEST_DOWNLOAD" > "$download"
