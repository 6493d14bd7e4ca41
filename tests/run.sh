#!/bin/bash
# The test command: builds src/ and tests/ and runs the tests.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet test tests
