#!/bin/sh
# Stands in for the handheld's script runner (SOTICommand, \Windows\Startup\CommLoader.exe on the
# device, where the start installs it): skips the runner's options and runs the script whose device
# path follows them with sh.
while [ "${1#-}" != "$1" ]; do shift; done
exec sh "$(printf '%s' "$*" | sed 's|\\|/|g')"
