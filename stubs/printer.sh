#!/bin/sh
# Setup, as root on Debian: Mono, Xvfb and a CUPS printer named PDF (cups-pdf) that stands
# in for a real printer and writes each job as a PDF under ~/PDF.
set -e
apt-get update
apt-get install -y --no-install-recommends mono-devel libgdiplus xvfb xauth cups printer-driver-cups-pdf fonts-ipafont-gothic
up() { lpstat -r 2>/dev/null | grep -q 'is running'; }
up || cupsd
until up; do sleep 1; done
lpadmin -p PDF -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd
