#!/bin/bash
# Installs each package with its own command; a failed one is reported and the others go on.
declare -A packages
{packages}
for ((i = 0; i < {packagesCount}; i++)); do
  echo "Installing ${packages[$i:0]}"
  eval "${packages[$i:1]}" || echo "Failed to install ${packages[$i:0]}" >&2
done
exit 0
