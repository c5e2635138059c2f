#!/usr/bin/env bash
# Installs what a new machine lacks: Mono, the FastCGI server, nginx and Xvfb from Debian; the NuGet packages.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v curl >/dev/null || ! command -v mono >/dev/null || ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null || ! command -v xvfb-run >/dev/null; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update
  apt-get install -y mono-complete mono-fastcgi-server4 nginx-light curl xvfb xauth
fi
dotnet restore ServiceDesk.sln
