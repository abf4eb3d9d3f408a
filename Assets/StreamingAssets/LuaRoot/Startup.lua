-- Runs once when the Lua engine starts (UniLuax.LuaStartup), after the LuaTinker, LuaThread and
-- DBLib libraries are open.
require "DatabaseTool"
