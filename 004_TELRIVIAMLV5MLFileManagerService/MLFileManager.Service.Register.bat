@echo off
rem Registers MLFileManagerService.exe (beside this file) as the Windows service "TELRIVIA MLV6 MLFileManager", started with Windows (online licence).
rem MLLicenseAuthentication runs it after a licence is saved; the programs then start and stop the service by that name.
sc.exe query "TELRIVIA MLV6 MLFileManager" >nul 2>&1
if errorlevel 1 (
    sc.exe create "TELRIVIA MLV6 MLFileManager" binPath= "\"%~dp0MLFileManagerService.exe\"" start= auto
) else (
    sc.exe config "TELRIVIA MLV6 MLFileManager" start= auto
)
