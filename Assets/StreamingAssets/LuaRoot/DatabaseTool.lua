-- DatabaseTool: the table tools that UniLuax.LuaDatabase calls (SerializeTable, DeserializeTable,
-- WalkDataset, PrintDataset, ...).
--
-- Table text is a Lua table constructor: keys in a fixed order (numbers ascending, then strings),
-- numbers written with the format set by SetNumberSerializedFormat (integers always as integers),
-- strings quoted, booleans as true/false; functions, userdata and threads are left out.
-- Walking calls visitor.iVisit(k, v) for integer keys, nVisit for other numbers, sVisit for strings
-- and xVisit for any other key, descending into table values when visitor.recursive is set; a
-- visitor that returns true ends the walk.

DatabaseTool = DatabaseTool or {}

local numberFormat = "%.14g"

local function sortedKeys(t)
	local keys = {}
	for k in pairs(t) do
		local tk = type(k)
		if tk == "number" or tk == "string" or tk == "boolean" then
			keys[#keys + 1] = k
		end
	end
	table.sort(keys, function(a, b)
		local ta, tb = type(a), type(b)
		if ta ~= tb then
			return ta < tb
		end
		if ta == "boolean" then
			return (not a) and b
		end
		return a < b
	end)
	return keys
end

local function isInteger(n)
	return n == math.floor(n) and n >= -2^53 and n <= 2^53
end

local function formatNumber(n)
	if n ~= n then
		return "0/0"
	elseif n == math.huge then
		return "math.huge"
	elseif n == -math.huge then
		return "-math.huge"
	elseif isInteger(n) then
		return string.format("%d", n)
	end
	return string.format(numberFormat, n)
end

local function isIdentifier(s)
	return type(s) == "string" and s:match("^[%a_][%w_]*$") ~= nil
end

local function serialize(v, style, depth, out)
	local tv = type(v)
	if tv == "number" then
		out[#out + 1] = style.number(v)
	elseif tv == "string" then
		out[#out + 1] = style.string(v)
	elseif tv == "boolean" then
		out[#out + 1] = v and style.yes or style.no
	elseif tv == "table" then
		local keys = sortedKeys(v)
		if #keys == 0 then
			out[#out + 1] = "{}"
			return
		end
		local nl = style.newlines and ("\n" .. string.rep("\t", depth + 1)) or ""
		local sep = style.compact and "," or ", "
		out[#out + 1] = "{"
		local first = true
		for _, k in ipairs(keys) do
			local value = v[k]
			local tvalue = type(value)
			if tvalue == "number" or tvalue == "string" or tvalue == "boolean" or tvalue == "table" then
				if not first then
					out[#out + 1] = style.newlines and "," or sep
				end
				first = false
				out[#out + 1] = nl
				out[#out + 1] = style.key(k)
				serialize(value, style, depth + 1, out)
			end
		end
		if style.newlines then
			out[#out + 1] = "\n" .. string.rep("\t", depth)
		end
		out[#out + 1] = "}"
	else
		out[#out + 1] = style.none
	end
end

local function luaStyle(skipnewlines, compact)
	local eq = compact and "=" or " = "
	return {
		newlines = not skipnewlines,
		compact = compact,
		yes = "true", no = "false", none = "nil",
		number = formatNumber,
		string = function(s) return string.format("%q", s):gsub("\\\n", "\\n") end,
		key = function(k)
			if isIdentifier(k) then
				return k .. eq
			elseif type(k) == "string" then
				return "[" .. string.format("%q", k):gsub("\\\n", "\\n") .. "]" .. eq
			elseif type(k) == "number" then
				return "[" .. formatNumber(k) .. "]" .. eq
			end
			return "[" .. tostring(k) .. "]" .. eq
		end,
	}
end

local function pyString(s)
	return "'" .. s:gsub("\\", "\\\\"):gsub("'", "\\'"):gsub("\n", "\\n"):gsub("\r", "\\r") .. "'"
end

local function pythonStyle(skipnewlines, compact)
	local colon = compact and ":" or ": "
	return {
		newlines = not skipnewlines,
		compact = compact,
		yes = "True", no = "False", none = "None",
		number = function(n)
			if n ~= n then return "float('nan')" end
			if n == math.huge then return "float('inf')" end
			if n == -math.huge then return "float('-inf')" end
			return formatNumber(n)
		end,
		string = pyString,
		key = function(k)
			if type(k) == "string" then
				return pyString(k) .. colon
			elseif type(k) == "boolean" then
				return (k and "True" or "False") .. colon
			end
			return formatNumber(k) .. colon
		end,
	}
end

function DatabaseTool.SetNumberSerializedFormat(format)
	numberFormat = format
end

function DatabaseTool.SerializeTable(t, skipnewlines, compact)
	local out = {}
	serialize(t, luaStyle(skipnewlines, compact), 0, out)
	return table.concat(out)
end

function DatabaseTool.SerializeTableToPythonDict(t, skipnewlines, compact)
	local out = {}
	serialize(t, pythonStyle(skipnewlines, compact), 0, out)
	return table.concat(out)
end

-- The text is evaluated with math as its only global, so it can hold nothing but a value.
function DatabaseTool.DeserializeTable(s)
	local chunk = load("return " .. s, "=DeserializeTable", "t", { math = math })
	if chunk == nil then
		return nil
	end
	local ok, value = pcall(chunk)
	if ok and type(value) == "table" then
		return value
	end
	return nil
end

local function walk(t, visitor, seen)
	seen[t] = true
	for _, k in ipairs(sortedKeys(t)) do
		local v = t[k]
		local f
		if type(k) == "number" then
			f = isInteger(k) and visitor.iVisit or visitor.nVisit
		elseif type(k) == "string" then
			f = visitor.sVisit
		else
			f = visitor.xVisit
		end
		if f ~= nil and f(k, v) == true then
			return false
		end
		if visitor.recursive and type(v) == "table" and not seen[v] then
			if not walk(v, visitor, seen) then
				return false
			end
		end
	end
	return true
end

-- True when every entry was visited, false when a visitor ended the walk or t is no table.
function DatabaseTool.WalkDataset(t, visitor)
	if type(t) ~= "table" then
		return false
	end
	return walk(t, visitor or {}, {})
end

-- Walks printing "key = value" lines; visitor may add callbacks and set recursive.
function DatabaseTool.WalkDataset_Default(t, visitor)
	local v = {}
	for k, f in pairs(visitor or {}) do
		v[k] = f
	end
	local function printer(name)
		local f = v[name]
		return function(key, value)
			print(tostring(key) .. " = " .. (type(value) == "table" and "{...}" or tostring(value)))
			if f ~= nil then
				return f(key, value)
			end
		end
	end
	v.iVisit, v.nVisit, v.sVisit, v.xVisit = printer("iVisit"), printer("nVisit"), printer("sVisit"), printer("xVisit")
	return DatabaseTool.WalkDataset(t, v)
end

function DatabaseTool.PrintDataset(t, name)
	local text = DatabaseTool.SerializeTable(t, false, false)
	if name ~= nil then
		print(tostring(name) .. " = " .. text)
	else
		print(text)
	end
end

return DatabaseTool
