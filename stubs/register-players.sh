#!/usr/bin/env bash
# Registers the media-player stand-ins as installed, as the players' installers do: their App Paths keys in
# HKLM, in the file-based registry that Mono keeps ($MONO_REGISTRY_PATH, else /etc/mono/registry).
# Usage: register-players.sh [wmp] [itunes]   (both when none is named)
set -e
players="${*:-wmp itunes}"
appPaths="${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/software/microsoft/windows/currentversion/app paths"
for player in $players; do
  case "$player" in
    wmp) mkdir -p "$appPaths/wmplayer.exe" ;;
    itunes) mkdir -p "$appPaths/itunes.exe" ;;
    *) echo "unknown player: $player" >&2; exit 1 ;;
  esac
done
