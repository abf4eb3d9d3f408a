using System;

namespace UniLuax
{
    /// <summary>
    /// The environment a chunk runs in (LuaTasker.PushEnvTable). None runs it in _G; otherwise it
    /// gets its own table that reads through to _G (Default), reads only itself (Read), reads
    /// nothing (DisableRead), or refuses writes (DisableWrite).
    /// </summary>
    [Flags]
    public enum EnvType
    {
        None = 0,
        Default = 1,
        Read = 2,
        DisableRead = 4,
        DisableWrite = 8,
    }
}
