/*
 * Stand-in for kernel32's two INI calls, GetPrivateProfileString and WritePrivateProfileString,
 * which src/IniHelper.cs calls and which Linux doesn't have. The library's build compiles it into
 * libkernel32.so off Windows. Strings are UTF-8. A file holds "[section]" lines and "key=value"
 * lines; spaces around names and '=' are allowed, and a line starting with ';' is a comment.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { const char *s; size_t n; } span;

/* Reads the file into *text (NULL when it can't be read) and its lines, each without its '\n',
   into *lines; returns their count. */
static size_t load(const char *file, char **text, span **lines)
{
    FILE *f = file ? fopen(file, "rb") : NULL;
    long size = f && fseek(f, 0, SEEK_END) == 0 ? ftell(f) : -1;
    *text = size >= 0 ? malloc((size_t)size + 1) : NULL;
    *lines = NULL;
    size_t len = 0, count = 0;
    if (*text)
    {
        rewind(f);
        len = fread(*text, 1, size, f);
        *lines = malloc((len + 1) * sizeof(span));
    }
    if (f)
        fclose(f);
    for (size_t start = 0; start < len; count++)
    {
        char *end = memchr(*text + start, '\n', len - start);
        size_t n = end ? (size_t)(end - *text) - start : len - start;
        (*lines)[count] = (span){ *text + start, n };
        start += n + 1;
    }
    return count;
}

static span trim(const char *s, size_t n)
{
    while (n && (*s == ' ' || *s == '\t'))
        s++, n--;
    while (n && (s[n - 1] == ' ' || s[n - 1] == '\t' || s[n - 1] == '\r'))
        n--;
    return (span){ s, n };
}

/* 1 for a section line, 2 for a key line (name and value set), 0 for anything else. */
static int parse(span line, span *name, span *value)
{
    span t = trim(line.s, line.n);
    if (t.n >= 2 && t.s[0] == '[' && t.s[t.n - 1] == ']')
    {
        *name = trim(t.s + 1, t.n - 2);
        return 1;
    }
    const char *eq = t.n && t.s[0] != ';' ? memchr(t.s, '=', t.n) : NULL;
    if (!eq)
        return 0;
    *name = trim(t.s, eq - t.s);
    *value = trim(eq + 1, t.s + t.n - eq - 1);
    return 2;
}

static int same(span name, const char *s)
{
    return s && strlen(s) == name.n && memcmp(name.s, s, name.n) == 0;
}

/* Copies s into out, cut to size - 1; returns the count copied. */
static int put(char *out, int size, const char *s, size_t n)
{
    if (n > (size_t)size - 1)
        n = size - 1;
    memcpy(out, s, n);
    out[n] = 0;
    return (int)n;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *out, int size, const char *file)
{
    if (size <= 0)
        return 0;
    char *text;
    span *lines, name, value;
    size_t count = load(file, &text, &lines);
    int inside = 0, found = 0, n = 0;
    for (size_t i = 0; i < count; i++)
    {
        int kind = parse(lines[i], &name, &value);
        if (kind == 1)
            found |= inside = same(name, section);
        else if (kind == 2 && inside && !key)
        {
            if (n + name.n + 2 <= (size_t)size)
                n += put(out + n, size - n, name.s, name.n) + 1;
        }
        else if (kind == 2 && inside && same(name, key))
        {
            n = put(out, size, value.s, value.n);
            goto done;
        }
    }
    if (key || !found)
        n = put(out, size, def ? def : "", def ? strlen(def) : 0);
    else
        out[n] = 0; /* the names' list ends with one more NUL */
done:
    free(lines);
    free(text);
    return n;
}

int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    if (!section || !file || !*file)
        return 0;
    char *text;
    span *lines, name, ignored;
    size_t count = load(file, &text, &lines);
    if (!text && (!key || !value))
        return 1; /* nothing to delete */
    /* inside[i]: line i is in the section; last: its last nonblank line; hit: the key's line */
    char *inside = calloc(count + 1, 1);
    long last = -1, hit = -1;
    for (size_t i = 0, in = 0; i < count; i++)
    {
        int kind = parse(lines[i], &name, &ignored);
        if (kind == 1)
            in = same(name, section);
        else if (in && kind == 2 && hit < 0 && same(name, key))
            hit = i;
        inside[i] = in;
        if (in && trim(lines[i].s, lines[i].n).n)
            last = i;
    }
    int ok = 0;
    FILE *f = fopen(file, "wb");
    if (f)
    {
        for (size_t i = 0; i < count; i++)
        {
            if ((long)i == hit && value)
                fprintf(f, "%s=%s\n", key, value);
            else if (!((long)i == hit || (inside[i] && !key)))
                fprintf(f, "%.*s\n", (int)lines[i].n, lines[i].s);
            if ((long)i == last && hit < 0 && key && value)
                fprintf(f, "%s=%s\n", key, value);
        }
        if (last < 0 && key && value)
            fprintf(f, "[%s]\n%s=%s\n", section, key, value);
        ok = !ferror(f);
        ok = fclose(f) == 0 && ok;
    }
    free(inside);
    free(lines);
    free(text);
    return ok;
}
