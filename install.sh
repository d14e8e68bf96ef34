#!/usr/bin/env bash
# Installs what the build, the tests and the site need (Debian packages; NuGet comes with dotnet restore).
set -e
export DEBIAN_FRONTEND=noninteractive
apt-get update
apt-get install -y mono-complete libmono-system-web-mvc3.0-cil mono-fastcgi-server4 nginx-light
