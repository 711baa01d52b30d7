/*
 * Stand-in for DradaTo.dll, the client library of the search server (declared in SearchServerAPI's External.cs).
 * The search server can't be had here, so this library does its work itself over a folder of
 * this machine, named by the setting SECURETOWER_SEARCH_DATA (by default the folder
 * SearchServerData beside this library). Every folder in it is an index:
 *
 *   <IndexID>/index.txt          name=<index name>, and source=<document set ID>|<plugin ID> lines
 *   <IndexID>/<Doc>/document.txt a document: [stored] and [original] name=value lines, and under
 *                                [content] original= and extracted=<file>|<mime type>|<charset>
 *   <IndexID>/<Doc>/<Child>/...  its attachments, documents themselves
 *
 * A document's ID is "ds://" and its folder path inside the index, e.g. "ds://mail1/att1".
 * Connections to any host but this machine fail with FG_SLUICE_ERROR_CONNECT. Built by the build
 * as libDradaTo.so, which Mono loads for DradaTo.dll.
 */
#include <algorithm>
#include <cctype>
#include <cstdint>
#include <cstdlib>
#include <cstring>
#include <ctime>
#include <dirent.h>
#include <dlfcn.h>
#include <fstream>
#include <map>
#include <regex>
#include <set>
#include <sstream>
#include <string>
#include <sys/stat.h>
#include <unistd.h>
#include <vector>

typedef char16_t wchar;

namespace
{
const int FG_SLUICE_ERROR_CONNECT = 2;
enum ContentType { Original, Extracted, Converted };
enum QueryMode { Bool, AnyWords, AllWords };

typedef std::vector<std::pair<std::string, std::string> > Fields;

struct Content
{
    std::string file, mimeType, charset;
};

struct Document
{
    std::string indexId, id, folder;
    int indexNumber = -1;
    Fields stored, original;
    Content content[3];
};

struct Source
{
    std::string id, plugin;
};

struct Index
{
    std::string id, name, path;
    std::vector<Source> sources;
};

struct Server
{
    std::string root;
    std::vector<Index> indexes;
};

struct Result
{
    int indexNumber;
    std::string documentId;
    int score;
};

struct Search
{
    Server *server;
    std::vector<std::string> indexIds;
    std::vector<std::string> words;
    std::vector<Result> results;
    int errors = 0;
};

struct DocList
{
    Search *search;
    std::vector<Result> entries;
    int contextWords = 8, maxLength = 300;
    std::string before, after, context = "...";
};

struct Doc
{
    Search *search;
    bool loaded = false;
    Document document;
    std::string synopsis;
    int score = 0;
};

struct Tree
{
    Search *search;
    std::vector<Document> items;  // the document first, then its children
};

struct SerializeData
{
    std::vector<unsigned char> bytes;
};

// ---- strings ----

std::string ToUtf8(const wchar *text)
{
    std::string result;
    if (!text)
        return result;
    for (; *text; ++text)
    {
        uint32_t c = *text;
        if (c >= 0xD800 && c < 0xDC00 && text[1] >= 0xDC00 && text[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++text - 0xDC00);
        if (c < 0x80)
            result += char(c);
        else if (c < 0x800)
            result += char(0xC0 | c >> 6), result += char(0x80 | (c & 0x3F));
        else if (c < 0x10000)
            result += char(0xE0 | c >> 12), result += char(0x80 | (c >> 6 & 0x3F)), result += char(0x80 | (c & 0x3F));
        else
            result += char(0xF0 | c >> 18), result += char(0x80 | (c >> 12 & 0x3F)), result += char(0x80 | (c >> 6 & 0x3F)),
                result += char(0x80 | (c & 0x3F));
    }
    return result;
}

std::u16string ToUtf16(const std::string &text)
{
    std::u16string result;
    for (size_t i = 0; i < text.size();)
    {
        unsigned char b = text[i];
        uint32_t c;
        int extra = b < 0x80 ? 0 : b < 0xE0 ? 1 : b < 0xF0 ? 2 : 3;
        c = extra == 0 ? b : extra == 1 ? b & 0x1F : extra == 2 ? b & 0x0F : b & 0x07;
        for (int k = 1; k <= extra && i + k < text.size(); ++k)
            c = c << 6 | (text[i + k] & 0x3F);
        i += extra + 1;
        if (c >= 0x10000)
            result += wchar(0xD800 + ((c - 0x10000) >> 10)), result += wchar(0xDC00 + ((c - 0x10000) & 0x3FF));
        else
            result += wchar(c);
    }
    return result;
}

// The two-call contract of every string getter: no buffer gives the length with its terminating
// null; a buffer of that size receives the string.
int PutString(const std::string &value, wchar *buffer, int size)
{
    std::u16string text = ToUtf16(value);
    int length = int(text.size()) + 1;
    if (!buffer)
        return length;
    if (size < length)
        return 0;
    std::copy(text.begin(), text.end(), buffer);
    buffer[text.size()] = 0;
    return length;
}

std::string Lower(std::string text)
{
    for (char &c : text)
        c = char(std::tolower((unsigned char)c));
    return text;
}

std::string Trim(const std::string &text)
{
    size_t begin = text.find_first_not_of(" \t\r\n"), end = text.find_last_not_of(" \t\r\n");
    return begin == std::string::npos ? std::string() : text.substr(begin, end - begin + 1);
}

bool IsWordChar(unsigned char c)
{
    return std::isalnum(c) || c == '_' || c >= 0x80;
}

// With digitMarks, "=" (one digit in the search server's text syntax) is a word character too.
std::vector<std::string> Words(const std::string &text, bool digitMarks = false)
{
    std::vector<std::string> words;
    std::string word;
    for (unsigned char c : text)
    {
        if (IsWordChar(c) || (digitMarks && c == '='))
            word += char(std::tolower(c));
        else if (!word.empty())
            words.push_back(word), word.clear();
    }
    if (!word.empty())
        words.push_back(word);
    return words;
}

bool ParseNumber(const std::string &text, double &value)
{
    std::string trimmed = Trim(text);
    if (trimmed.empty())
        return false;
    char *end;
    value = std::strtod(trimmed.c_str(), &end);
    return *end == 0;
}

// ---- the data folder ----

bool IsDirectory(const std::string &path)
{
    struct stat info;
    return stat(path.c_str(), &info) == 0 && S_ISDIR(info.st_mode);
}

bool ReadFile(const std::string &path, std::string &data)
{
    std::ifstream file(path, std::ios::binary);
    if (!file)
        return false;
    std::stringstream stream;
    stream << file.rdbuf();
    data = stream.str();
    return true;
}

std::vector<std::string> SubFolders(const std::string &path)
{
    std::vector<std::string> names;
    if (DIR *dir = opendir(path.c_str()))
    {
        while (dirent *entry = readdir(dir))
        {
            std::string name = entry->d_name;
            if (name != "." && name != ".." && IsDirectory(path + "/" + name))
                names.push_back(name);
        }
        closedir(dir);
    }
    std::sort(names.begin(), names.end());
    return names;
}

std::string DataFolder()
{
    if (const char *setting = std::getenv("SECURETOWER_SEARCH_DATA"))
        return setting;
    Dl_info info;
    if (dladdr((void *)&DataFolder, &info) && info.dli_fname)
    {
        std::string library = info.dli_fname;
        size_t slash = library.rfind('/');
        return (slash == std::string::npos ? std::string(".") : library.substr(0, slash)) + "/SearchServerData";
    }
    return "SearchServerData";
}

std::vector<Index> LoadIndexes(const std::string &root)
{
    std::vector<Index> indexes;
    for (const std::string &name : SubFolders(root))
    {
        std::string data;
        if (!ReadFile(root + "/" + name + "/index.txt", data))
            continue;
        Index index;
        index.id = name;
        index.name = name;
        index.path = root + "/" + name;
        std::istringstream lines(data);
        for (std::string line; std::getline(lines, line);)
        {
            size_t equals = line.find('=');
            if (equals == std::string::npos)
                continue;
            std::string key = Trim(line.substr(0, equals)), value = Trim(line.substr(equals + 1));
            if (key == "name")
                index.name = value;
            else if (key == "source")
            {
                size_t bar = value.find('|');
                index.sources.push_back({Trim(value.substr(0, bar)), bar == std::string::npos ? "" : Trim(value.substr(bar + 1))});
            }
        }
        indexes.push_back(index);
    }
    return indexes;
}

const std::string *FindField(const Fields &fields, const std::string &name)
{
    for (const auto &field : fields)
        if (Lower(field.first) == Lower(name))
            return &field.second;
    return nullptr;
}

// Days since 1970-01-01 of a proleptic Gregorian date.
long DaysFromCivil(long year, long month, long day)
{
    year -= month <= 2;
    long era = (year >= 0 ? year : year - 399) / 400;
    long yearOfEra = year - era * 400;
    long dayOfYear = (153 * (month + (month > 2 ? -3 : 9)) + 2) / 5 + day - 1;
    return era * 146097 + yearOfEra * 365 + yearOfEra / 4 - yearOfEra / 100 + dayOfYear - 719468;
}

// Reads a document folder; "filename", "MimeType" and "intercept_date_unix" are stored for
// every document as the server's indexing would.
bool LoadDocument(const Index &index, int indexNumber, const std::string &id, Document &document)
{
    if (id.compare(0, 5, "ds://") != 0 || id.find("..") != std::string::npos)
        return false;
    std::string folder = index.path + "/" + id.substr(5), data;
    if (!ReadFile(folder + "/document.txt", data))
        return false;

    document = Document();
    document.indexId = index.id;
    document.indexNumber = indexNumber;
    document.id = id;
    document.folder = folder;
    std::string section;
    std::istringstream lines(data);
    for (std::string line; std::getline(lines, line);)
    {
        line = Trim(line);
        if (line.size() > 1 && line[0] == '[' && line.back() == ']')
        {
            section = line.substr(1, line.size() - 2);
            continue;
        }
        size_t equals = line.find('=');
        if (equals == std::string::npos)
            continue;
        std::string key = Trim(line.substr(0, equals)), value = Trim(line.substr(equals + 1));
        if (section == "stored")
            document.stored.push_back({key, value});
        else if (section == "original")
            document.original.push_back({key, value});
        else if (section == "content" && (key == "original" || key == "extracted"))
        {
            std::vector<std::string> parts;
            std::istringstream items(value);
            for (std::string part; std::getline(items, part, '|');)
                parts.push_back(Trim(part));
            parts.resize(3);
            document.content[key == "original" ? Original : Extracted] = {parts[0], parts[1], parts[2]};
        }
    }

    if (!FindField(document.stored, "filename"))
        document.stored.push_back({"filename", id});
    if (!FindField(document.stored, "MimeType"))
        document.stored.push_back({"MimeType", document.content[Original].mimeType});
    const std::string *date = FindField(document.stored, "intercept_date"), *time = FindField(document.stored, "intercept_time");
    if (date && !FindField(document.stored, "intercept_date_unix"))
    {
        long iDate = std::atol(date->c_str()), iTime = time ? std::atol(time->c_str()) : 0;
        long seconds = DaysFromCivil(iDate / 10000, iDate / 100 % 100, iDate % 100) * 86400 + iTime / 10000 * 3600 + iTime / 100 % 100 * 60 + iTime % 100;
        document.stored.push_back({"intercept_date_unix", std::to_string(seconds)});
    }
    return true;
}

// Every document of an index folder, attachments included, by ID.
void CollectDocuments(const std::string &path, const std::string &id, std::vector<std::string> &ids)
{
    for (const std::string &name : SubFolders(path))
    {
        std::string folder = path + "/" + name, childId = id.empty() ? "ds://" + name : id + "/" + name;
        struct stat info;
        if (stat((folder + "/document.txt").c_str(), &info) == 0)
            ids.push_back(childId);
        CollectDocuments(folder, childId, ids);
    }
}

std::vector<std::string> ChildIds(const Document &document)
{
    std::vector<std::string> ids;
    for (const std::string &name : SubFolders(document.folder))
    {
        struct stat info;
        if (stat((document.folder + "/" + name + "/document.txt").c_str(), &info) == 0)
            ids.push_back(document.id + "/" + name);
    }
    return ids;
}

std::string ParentId(const std::string &id)
{
    size_t slash = id.rfind('/');
    if (id.compare(0, 5, "ds://") != 0 || slash == std::string::npos || slash < 5)
        return std::string();
    return id.substr(0, slash);
}

std::string ContentPath(const Document &document, int type)
{
    if (type < Original || type > Converted || document.content[type].file.empty())
        return std::string();
    return document.folder + "/" + document.content[type].file;
}

// The text of the content: the extracted one, else the original one.
std::string ContentText(const Document &document)
{
    std::string text;
    if (!ReadFile(ContentPath(document, Extracted), text))
        ReadFile(ContentPath(document, Original), text);
    return text;
}

// The text that query words are searched in: the content given and the values of the stored
// fields.
std::string DocumentText(const Document &document, std::string text)
{
    for (const auto &field : document.stored)
        text += "\n" + field.second;
    return text;
}

// ---- field conditions ----

// Evaluates the conditions that SearchServerAPI's RequestRestrictionsProcessor writes:
// field contains ("a" OR "b"), field contains (a~~b), field contains (5), //text contains (words),
// combined with AND, OR, NOT and parentheses. //text is matched against the content, given as it
// is and as words.
class Conditions
{
public:
    Conditions(const std::string &text, const Document &document, const std::string &documentText,
               const std::vector<std::string> &textWords)
        : _text(text), _document(document), _documentText(documentText), _textWords(textWords)
    {
    }

    bool Evaluate(bool &result)
    {
        _position = 0;
        _failed = false;
        SkipSpaces();
        if (_position == _text.size())
            return result = true;
        result = OrExpression();
        SkipSpaces();
        return !_failed && _position == _text.size();
    }

private:
    const std::string &_text;
    const Document &_document;
    const std::string &_documentText;
    const std::vector<std::string> &_textWords;
    size_t _position = 0;
    bool _failed = false;

    void SkipSpaces()
    {
        while (_position < _text.size() && std::isspace((unsigned char)_text[_position]))
            ++_position;
    }

    bool Keyword(const char *keyword)
    {
        SkipSpaces();
        size_t length = std::strlen(keyword);
        if (Lower(_text.substr(_position, length)) != keyword)
            return false;
        if (_position + length < _text.size() && IsWordChar(_text[_position + length]))
            return false;
        _position += length;
        return true;
    }

    bool OrExpression()
    {
        bool result = AndExpression();
        while (Keyword("or"))
            result = AndExpression() || result;
        return result;
    }

    bool AndExpression()
    {
        bool result = NotExpression();
        while (Keyword("and"))
            result = NotExpression() && result;
        return result;
    }

    bool NotExpression()
    {
        if (Keyword("not"))
            return !NotExpression();
        SkipSpaces();
        if (_position < _text.size() && _text[_position] == '(')
        {
            ++_position;
            bool result = OrExpression();
            SkipSpaces();
            if (_position < _text.size() && _text[_position] == ')')
                ++_position;
            else
                _failed = true;
            return result;
        }
        return Condition();
    }

    bool Condition()
    {
        SkipSpaces();
        size_t start = _position;
        while (_position < _text.size() && !std::isspace((unsigned char)_text[_position]) && _text[_position] != '(')
            ++_position;
        std::string field = _text.substr(start, _position - start);
        SkipSpaces();
        if (field.empty() || !Keyword("contains"))
            return _failed = true, false;
        SkipSpaces();
        if (_position >= _text.size() || _text[_position] != '(')
            return _failed = true, false;

        int depth = 0;
        bool quoted = false;
        start = ++_position;
        for (; _position < _text.size(); ++_position)
        {
            char c = _text[_position];
            if (c == '"')
                quoted = !quoted;
            else if (!quoted && c == '(')
                ++depth;
            else if (!quoted && c == ')' && depth-- == 0)
                break;
        }
        if (_position >= _text.size())
            return _failed = true, false;
        std::string values = _text.substr(start, _position++ - start);

        if (field == "//text")
            return TextMatches(values);
        const std::string *value = FindField(_document.stored, field);
        return value && Matches(*value, values);
    }

    // The search server's text syntax: alternatives joined by "or", each of items that must all
    // be found: a quoted phrase (a regular expression, matched within a word, when it begins with
    // "##") or a word, where "=" stands for one digit. An alternative with nothing to match finds nothing.
    bool TextMatches(const std::string &values) const
    {
        std::vector<std::pair<std::string, bool> > items;  // the item and whether it was quoted
        for (size_t i = 0; i < values.size();)
        {
            if (std::isspace((unsigned char)values[i]) || values[i] == '(' || values[i] == ')')
                ++i;
            else if (values[i] == '"')
            {
                size_t end = std::min(values.find('"', i + 1), values.size());
                items.push_back({values.substr(i + 1, end - i - 1), true});
                i = end + 1;
            }
            else
            {
                size_t end = std::min(values.find_first_of(" \t\r\n()\"", i), values.size());
                items.push_back({values.substr(i, end - i), false});
                i = end;
            }
        }

        bool result = false, alternative = true, empty = true;
        for (size_t k = 0; k <= items.size(); ++k)
        {
            if (k == items.size() || (!items[k].second && Lower(items[k].first) == "or"))
            {
                result = result || (alternative && !empty);
                alternative = true, empty = true;
            }
            else
            {
                alternative = alternative && ItemMatches(items[k].first, items[k].second);
                empty = false;
            }
        }
        return result;
    }

    // The words of a phrase must follow each other in the text.
    bool ItemMatches(const std::string &item, bool quoted) const
    {
        if (quoted && item.compare(0, 2, "##") == 0)
        {
            // Matched within each word of the text, as the other items are: libstdc++'s engine
            // recurses once for each character that it matches.
            try
            {
                std::regex expression(item.substr(2), std::regex::icase);
                std::istringstream stream(_documentText);
                for (std::string word; stream >> word;)
                    if (std::regex_search(word, expression))
                        return true;
                return false;
            }
            catch (const std::regex_error &)
            {
                return false;
            }
        }

        std::vector<std::string> phrase = Words(item, true);
        if (phrase.empty())
            return false;
        for (size_t start = 0; start + phrase.size() <= _textWords.size(); ++start)
        {
            size_t n = 0;
            while (n < phrase.size() && WordMatches(phrase[n], _textWords[start + n]))
                ++n;
            if (n == phrase.size())
                return true;
        }
        return false;
    }

    static bool WordMatches(const std::string &pattern, const std::string &word)
    {
        if (pattern.size() != word.size())
            return false;
        for (size_t i = 0; i < pattern.size(); ++i)
            if (pattern[i] == '=' ? !std::isdigit((unsigned char)word[i]) : pattern[i] != word[i])
                return false;
        return true;
    }

    static bool Matches(const std::string &fieldValue, const std::string &values)
    {
        std::vector<std::string> items;
        for (size_t i = 0; i < values.size();)
        {
            if (std::isspace((unsigned char)values[i]))
                ++i;
            else if (values[i] == '"')
            {
                size_t end = values.find('"', i + 1);
                if (end == std::string::npos)
                    end = values.size();
                items.push_back(values.substr(i, end - i));
                i = end + 1;
            }
            else
            {
                size_t end = i;
                while (end < values.size() && !std::isspace((unsigned char)values[end]))
                    ++end;
                std::string item = values.substr(i, end - i);
                if (Lower(item) != "or")
                    items.push_back(item);
                i = end;
            }
        }

        double number, low, high;
        for (const std::string &item : items)
        {
            size_t range = item.find("~~");
            if (item[0] == '"')
            {
                if (Lower(fieldValue).find(Lower(item.substr(1))) != std::string::npos)
                    return true;
            }
            else if (range != std::string::npos)
            {
                if (ParseNumber(fieldValue, number) && ParseNumber(item.substr(0, range), low) &&
                    ParseNumber(item.substr(range + 2), high) && number >= low && number <= high)
                    return true;
            }
            else if (ParseNumber(item, low) && ParseNumber(fieldValue, number))
            {
                if (number == low)
                    return true;
            }
            else if (Lower(fieldValue).find(Lower(item)) != std::string::npos)
                return true;
        }
        return false;
    }
};

// Context words around the first found word, the found words wrapped in the selectors.
std::string MakeSynopsis(const std::string &text, const std::vector<std::string> &queryWords, const DocList &list)
{
    std::vector<std::string> tokens;
    std::istringstream stream(text);
    for (std::string token; stream >> token;)
        tokens.push_back(token);

    auto isFound = [&](const std::string &token) {
        std::vector<std::string> words = Words(token);
        for (const std::string &word : words)
            if (std::find(queryWords.begin(), queryWords.end(), word) != queryWords.end())
                return true;
        return false;
    };
    size_t first = 0;
    while (first < tokens.size() && !isFound(tokens[first]))
        ++first;
    if (first == tokens.size())
        first = 0;

    size_t begin = first > size_t(list.contextWords) ? first - list.contextWords : 0;
    size_t end = std::min(tokens.size(), first + list.contextWords + 1);
    std::string synopsis = begin > 0 ? list.context + " " : "";
    for (size_t i = begin; i < end; ++i)
    {
        if (i > begin)
            synopsis += " ";
        synopsis += isFound(tokens[i]) ? list.before + tokens[i] + list.after : tokens[i];
    }
    if (end < tokens.size())
        synopsis += " " + list.context;
    if (list.maxLength > 0 && ToUtf16(synopsis).size() > size_t(list.maxLength))
    {
        std::u16string cut = ToUtf16(synopsis).substr(0, list.maxLength);
        synopsis = ToUtf8(cut.c_str()) + list.context;
    }
    return synopsis;
}

int IndexNumberOf(const Search *search, const std::string &indexId)
{
    for (size_t i = 0; i < search->indexIds.size(); ++i)
        if (search->indexIds[i] == indexId)
            return int(i);
    return -1;
}

const Index *FindIndex(const Search *search, int indexNumber)
{
    if (indexNumber < 0 || size_t(indexNumber) >= search->indexIds.size())
        return nullptr;
    for (const Index &index : search->server->indexes)
        if (index.id == search->indexIds[indexNumber])
            return &index;
    return nullptr;
}

bool LoadResult(const Search *search, const Result &result, Document &document)
{
    const Index *index = FindIndex(search, result.indexNumber);
    return index && LoadDocument(*index, result.indexNumber, result.documentId, document);
}

void AppendAttribute(std::string &xml, const char *name, const std::string &value)
{
    xml += std::string(" ") + name + "=\"";
    for (char c : value)
    {
        switch (c)
        {
        case '&': xml += "&amp;"; break;
        case '<': xml += "&lt;"; break;
        case '>': xml += "&gt;"; break;
        case '"': xml += "&quot;"; break;
        default: xml += c;
        }
    }
    xml += "\"";
}

long FileSize(const std::string &path)
{
    struct stat info;
    return path.empty() || stat(path.c_str(), &info) != 0 ? 0 : long(info.st_size);
}

void AppendContent(std::string &xml, const Document &document, int type, const char *element)
{
    if (document.content[type].file.empty())
        return;
    xml += std::string("<") + element;
    AppendAttribute(xml, "Name", document.content[type].file);
    AppendAttribute(xml, "MimeType", document.content[type].mimeType);
    AppendAttribute(xml, "Size", std::to_string(FileSize(ContentPath(document, type))));
    AppendAttribute(xml, "FileName", ContentPath(document, type));
    xml += "/>";
}

void AppendParent(std::string &xml, const Search *search, const Document &document)
{
    std::string parentId = ParentId(document.id);
    Document parent;
    const Index *index = FindIndex(search, document.indexNumber);
    if (parentId.empty() || !index || !LoadDocument(*index, document.indexNumber, parentId, parent))
        return;
    xml += "<Parent";
    AppendAttribute(xml, "ID", parent.id);
    xml += ">";
    for (const auto &field : parent.stored)
    {
        xml += "<Field";
        AppendAttribute(xml, "Name", field.first);
        AppendAttribute(xml, "Value", field.second);
        xml += "/>";
    }
    AppendContent(xml, parent, Original, "OriginalContent");
    AppendContent(xml, parent, Extracted, "ExtractedContent");
    AppendParent(xml, search, parent);
    xml += "</Parent>";
}

std::string TreeXml(const Tree *tree)
{
    const Document &document = tree->items[0];
    std::string xml = "<DocumentTree><Item";
    AppendAttribute(xml, "ID", document.id);
    AppendAttribute(xml, "ShortID", document.id.substr(document.id.rfind('/') + 1));
    AppendAttribute(xml, "Index", "0");
    xml += ">";
    AppendContent(xml, document, Original, "OriginalContent");
    AppendParent(xml, tree->search, document);
    xml += "<Children>";
    for (size_t i = 1; i < tree->items.size(); ++i)
    {
        const Document &child = tree->items[i];
        xml += "<Item";
        AppendAttribute(xml, "ID", child.id);
        AppendAttribute(xml, "ShortID", child.id.substr(child.id.rfind('/') + 1));
        AppendAttribute(xml, "Index", std::to_string(i));
        xml += ">";
        AppendContent(xml, child, Original, "OriginalContent");
        xml += "</Item>";
    }
    xml += "</Children></Item></DocumentTree>";
    return xml;
}

Tree *OpenTree(Search *search, int indexNumber, const std::string &id)
{
    const Index *index = FindIndex(search, indexNumber);
    Document document;
    if (!index || !LoadDocument(*index, indexNumber, id, document))
        return nullptr;
    Tree *tree = new Tree{search, {document}};
    for (const std::string &childId : ChildIds(document))
    {
        Document child;
        if (LoadDocument(*index, indexNumber, childId, child))
            tree->items.push_back(child);
    }
    return tree;
}

bool IsThisMachine(const std::string &serverName)
{
    std::string name = Lower(serverName);
    char hostName[256] = {0};
    gethostname(hostName, sizeof(hostName) - 1);
    return name == "localhost" || name.compare(0, 4, "127.") == 0 || name == "::1" || name == Lower(hostName);
}
}

extern "C" {

int FGS_Init() { return 0; }

int FGS_Fini() { return 0; }

void *FGS_ConnectW(const wchar *serverName, uint16_t port, int *errorStatus)
{
    std::string root = DataFolder();
    if (!IsThisMachine(ToUtf8(serverName)) || !IsDirectory(root))
    {
        *errorStatus = FG_SLUICE_ERROR_CONNECT;
        return nullptr;
    }
    *errorStatus = 0;
    return new Server{root, LoadIndexes(root)};
}

int FGS_NOP(Server *server) { return server && IsDirectory(server->root) ? 0 : FG_SLUICE_ERROR_CONNECT; }

int FGS_GetPreferences(Server *server) { return FGS_NOP(server); }

void FGS_Disconnect(Server *server) { delete server; }

int FGS_GetIndexCount(Server *server) { return server ? int(server->indexes.size()) : 0; }

Index *FGS_GetIndex(Server *server, int number)
{
    if (!server || number < 0 || size_t(number) >= server->indexes.size())
        return nullptr;
    return new Index(server->indexes[number]);
}

void FGS_INDEX_Close(Index *index) { delete index; }

int FGS_INDEX_GetIDW(Index *index, wchar *buffer, int size) { return index ? PutString(index->id, buffer, size) : 0; }

int FGS_INDEX_GetNameW(Index *index, wchar *buffer, int size) { return index ? PutString(index->name, buffer, size) : 0; }

int FGS_INDEX_GetPathW(Index *index, wchar *buffer, int size) { return index ? PutString(index->path, buffer, size) : 0; }

int FGS_INDEX_GetRevision(Index *index) { return index ? 1 : 0; }

int FGS_INDEX_GetDocumentSetCount(Index *index) { return index ? int(index->sources.size()) : 0; }

Source *FGS_INDEX_GetDocumentSet(Index *index, int number)
{
    if (!index || number < 0 || size_t(number) >= index->sources.size())
        return nullptr;
    return new Source(index->sources[number]);
}

void *FGS_DOCUMENTSET_Close(Source *source)
{
    delete source;
    return nullptr;
}

int FGS_DOCUMENTSET_GetIDW(Source *source, wchar *buffer, int size) { return source ? PutString(source->id, buffer, size) : 0; }

int FGS_DOCUMENTSET_GetPluginW(Source *source, wchar *buffer, int size) { return source ? PutString(source->plugin, buffer, size) : 0; }

int FGS_DOCUMENTSET_GetTagW(Source *source, wchar *buffer, int size) { return source ? PutString("", buffer, size) : 0; }

int FGS_DOCUMENTSET_GetParamsW(Source *source, wchar *buffer, int size) { return source ? PutString("", buffer, size) : 0; }

// The indexes come as "ID1\0ID2\0\0".
Search *FGS_Search_OpenW(Server *server, const wchar *indexesList)
{
    if (!server)
        return nullptr;
    Search *search = new Search{server};
    for (const wchar *id = indexesList; id && *id; id += std::char_traits<wchar>::length(id) + 1)
        search->indexIds.push_back(ToUtf8(id));
    return search;
}

int FGS_Search_GetIndexIDW(Search *search, int number, wchar *buffer, int size)
{
    if (!search || number < 0 || size_t(number) >= search->indexIds.size())
        return 0;
    return PutString(search->indexIds[number], buffer, size);
}

void FGS_Search_Close(Search *search) { delete search; }

int FGS_Search_ExecW(Search *search, int mode, const wchar *query, const wchar *fileConditions, const wchar *fieldConditions,
                     int maxResultsCount, int maxWordsToRetrieve, int searchWithinResults, int useMorphology)
{
    if (!search || !IsDirectory(search->server->root))
        return FG_SLUICE_ERROR_CONNECT;

    std::vector<std::string> queryWords;
    for (const std::string &word : Words(ToUtf8(query)))
        if (mode != Bool || (word != "and" && word != "or"))
            queryWords.push_back(word);
    std::string conditions = ToUtf8(fieldConditions);

    std::vector<Result> previous = search->results;
    search->words = queryWords;
    search->results.clear();
    search->errors = 0;
    for (size_t indexNumber = 0; indexNumber < search->indexIds.size(); ++indexNumber)
    {
        const Index *index = FindIndex(search, int(indexNumber));
        if (!index)
            continue;
        std::vector<std::string> ids;
        CollectDocuments(index->path, "", ids);
        for (const std::string &id : ids)
        {
            if (searchWithinResults && std::none_of(previous.begin(), previous.end(), [&](const Result &result) {
                    return result.indexNumber == int(indexNumber) && result.documentId == id;
                }))
                continue;
            Document document;
            if (!LoadDocument(*index, int(indexNumber), id, document))
                continue;
            std::string content = ContentText(document);
            std::vector<std::string> textWords = Words(DocumentText(document, content)), contentWords = Words(content);
            std::set<std::string> words(textWords.begin(), textWords.end());

            size_t found = 0;
            for (const std::string &word : queryWords)
                found += words.count(word);
            if (!queryWords.empty() && (found == 0 || (mode != AnyWords && found < queryWords.size())))
                continue;

            bool matches;
            if (!Conditions(conditions, document, content, contentWords).Evaluate(matches))
            {
                search->errors++;
                return 1;
            }
            if (matches)
                search->results.push_back({int(indexNumber), id, queryWords.empty() ? 100 : int(found * 100 / queryWords.size())});
        }
    }
    if (maxResultsCount > 0 && search->results.size() > size_t(maxResultsCount))
        search->results.resize(maxResultsCount);
    return 0;
}

int FGS_Search_GetErrorCount(Search *search) { return search ? search->errors : 0; }

int FGS_Search_GetDocumentCount(Search *search) { return search ? int(search->results.size()) : 0; }

DocList *FGS_DocList_Open(Search *search) { return search ? new DocList{search} : nullptr; }

void FGS_DocList_Close(DocList *list) { delete list; }

int FGS_DocList_SetSynopsisParamsW(DocList *list, int contextWords, const wchar *before, const wchar *after, const wchar *context,
                                   int maxLength, int maxContextBlockCount)
{
    if (!list)
        return -1;
    list->contextWords = contextWords;
    list->before = ToUtf8(before);
    list->after = ToUtf8(after);
    list->context = ToUtf8(context);
    list->maxLength = maxLength;
    return 0;
}

int FGS_DocList_Get(DocList *list, int from, int count)
{
    if (!list || from < 0 || count < 0)
        return -1;
    const std::vector<Result> &results = list->search->results;
    size_t begin = std::min(results.size(), size_t(from)), end = std::min(results.size(), begin + count);
    list->entries.assign(results.begin() + begin, results.begin() + end);
    return int(list->entries.size());
}

Doc *FGS_Doc_Open(Search *search) { return search ? new Doc{search} : nullptr; }

void FGS_Doc_Close(Doc *doc) { delete doc; }

int FGS_Doc_AttachToList(Doc *doc, DocList *list, int number)
{
    if (!doc || !list || number < 0 || size_t(number) >= list->entries.size())
        return -1;
    const Result &result = list->entries[number];
    doc->loaded = LoadResult(list->search, result, doc->document);
    if (!doc->loaded)
        return -1;
    doc->score = result.score;
    doc->synopsis = MakeSynopsis(ContentText(doc->document), list->search->words, *list);
    return 0;
}

int FGS_Doc_GetIDW(Doc *doc, wchar *buffer, int size) { return doc && doc->loaded ? PutString(doc->document.id, buffer, size) : 0; }

int FGS_Doc_GetIndexIDW(Doc *doc, wchar *buffer, int size) { return doc && doc->loaded ? PutString(doc->document.indexId, buffer, size) : 0; }

int FGS_Doc_GetIndexNum(Doc *doc) { return doc && doc->loaded ? doc->document.indexNumber : -1; }

// Highlighting and conversion to HTML are not done by this stand-in: there is no highlight file
// and no converted content.
int FGS_Doc_GetHHL(Doc *doc) { return doc && doc->loaded ? 0 : -1; }

int FGS_Doc_GetHHLFilenameW(Doc *doc, wchar *buffer, int size) { return 0; }

int FGS_Doc_GetConvertedFromTree(Doc *doc, Tree *tree, int number) { return -1; }

int FGS_Doc_HasExtractedContent(Doc *doc) { return doc && doc->loaded && !doc->document.content[Extracted].file.empty(); }

int FGS_Doc_GetContentSize(Doc *doc, int type) { return doc && doc->loaded ? int(FileSize(ContentPath(doc->document, type))) : 0; }

int FGS_Doc_GetContentNameW(Doc *doc, int type, wchar *buffer, int size)
{
    if (!doc || !doc->loaded || ContentPath(doc->document, type).empty())
        return 0;
    return PutString(doc->document.content[type].file, buffer, size);
}

int FGS_Doc_GetContentMimeTypeW(Doc *doc, int type, wchar *buffer, int size)
{
    if (!doc || !doc->loaded || ContentPath(doc->document, type).empty())
        return 0;
    return PutString(doc->document.content[type].mimeType, buffer, size);
}

int FGS_Doc_GetContentCharsetW(Doc *doc, int type, wchar *buffer, int size)
{
    if (!doc || !doc->loaded || ContentPath(doc->document, type).empty())
        return 0;
    return PutString(doc->document.content[type].charset, buffer, size);
}

int FGS_Doc_GetFilenameOnDiskW(Doc *doc, int type, int forceOnDisk, wchar *buffer, int size)
{
    if (!doc || !doc->loaded || ContentPath(doc->document, type).empty())
        return 0;
    return PutString(ContentPath(doc->document, type), buffer, size);
}

int FGS_Doc_GetSynopsisW(Doc *doc, wchar *buffer, int size) { return doc && doc->loaded ? PutString(doc->synopsis, buffer, size) : 0; }

int FGS_Doc_GetScorePercent(Doc *doc) { return doc && doc->loaded ? doc->score : 0; }

// 0 when the content is copied, as ERROR_SUCCESS.
int FGS_Doc_SaveToFileW(Doc *doc, int type, const wchar *fileName)
{
    std::string data;
    if (!doc || !doc->loaded || !ReadFile(ContentPath(doc->document, type), data))
        return 2;
    std::ofstream file(ToUtf8(fileName), std::ios::binary);
    file << data;
    return file ? 0 : 5;
}

int FGS_Doc_GetStoredFieldCount(Doc *doc) { return doc && doc->loaded ? int(doc->document.stored.size()) : 0; }

int FGS_Doc_GetStoredFieldNameW(Doc *doc, int number, wchar *buffer, int size)
{
    if (!doc || !doc->loaded || number < 0 || size_t(number) >= doc->document.stored.size())
        return 0;
    return PutString(doc->document.stored[number].first, buffer, size);
}

int FGS_Doc_GetStoredFieldValueW(Doc *doc, int number, wchar *buffer, int size)
{
    if (!doc || !doc->loaded || number < 0 || size_t(number) >= doc->document.stored.size())
        return 0;
    return PutString(doc->document.stored[number].second, buffer, size);
}

int FGS_Doc_GetOriginalFieldCount(Doc *doc) { return doc && doc->loaded ? int(doc->document.original.size()) : 0; }

int FGS_Doc_GetOriginalFieldNameW(Doc *doc, int number, wchar *buffer, int size)
{
    if (!doc || !doc->loaded || number < 0 || size_t(number) >= doc->document.original.size())
        return 0;
    return PutString(doc->document.original[number].first, buffer, size);
}

int FGS_Doc_GetOriginalFieldValueW(Doc *doc, int number, wchar *buffer, int size)
{
    if (!doc || !doc->loaded || number < 0 || size_t(number) >= doc->document.original.size())
        return 0;
    return PutString(doc->document.original[number].second, buffer, size);
}

Tree *FGS_DocTree_OpenW(Search *search, int indexNumber, const wchar *documentId)
{
    return search ? OpenTree(search, indexNumber, ToUtf8(documentId)) : nullptr;
}

Tree *FGS_DocTree_OpenFromTree(Search *search, Tree *tree, int number)
{
    if (!search || !tree || number < 0 || size_t(number) >= tree->items.size())
        return nullptr;
    return OpenTree(search, tree->items[number].indexNumber, tree->items[number].id);
}

int FGS_DocTree_Close(Tree *tree)
{
    delete tree;
    return 0;
}

int FGS_DocTree_GetXmlW(Tree *tree, wchar *buffer, int size) { return tree ? PutString(TreeXml(tree), buffer, size) : 0; }

int FGS_Doc_GetFromTree(Doc *doc, Tree *tree, int number)
{
    if (!doc || !tree || number < 0 || size_t(number) >= tree->items.size())
        return -1;
    doc->document = tree->items[number];
    doc->loaded = true;
    doc->score = 100;
    return 0;
}

int FGS_GetParentIDW(const wchar *documentId, wchar *buffer, int size)
{
    std::string parentId = ParentId(ToUtf8(documentId));
    return parentId.empty() ? 0 : PutString(parentId, buffer, size);
}

// Serialized data names a document as "<index ID>\n<document ID>".
SerializeData *FGS_SerializeData_Create() { return new SerializeData; }

void FGS_SerializeData_Free(SerializeData *data) { delete data; }

int FGS_SerializeData_GetFromList(SerializeData *data, DocList *list, int number)
{
    if (!data || !list || number < 0 || size_t(number) >= list->entries.size())
        return -1;
    const Result &result = list->entries[number];
    std::string text = list->search->indexIds[result.indexNumber] + "\n" + result.documentId;
    data->bytes.assign(text.begin(), text.end());
    return 0;
}

uint32_t FGS_SerializeData_GetSize(SerializeData *data) { return data ? uint32_t(data->bytes.size()) : 0; }

const unsigned char *FGS_SerializeData_GetValue(SerializeData *data) { return data ? data->bytes.data() : nullptr; }

void FGS_SerializeData_SetValue(SerializeData *data, const unsigned char *bytes, uint32_t size)
{
    if (data)
        data->bytes.assign(bytes, bytes + size);
}

int FGS_SerializeData_AddToList(SerializeData *data, DocList *list)
{
    if (!data || !list)
        return -1;
    std::string text(data->bytes.begin(), data->bytes.end());
    size_t newline = text.find('\n');
    if (newline == std::string::npos)
        return -1;
    int indexNumber = IndexNumberOf(list->search, text.substr(0, newline));
    Result result{indexNumber, text.substr(newline + 1), 100};
    Document document;
    if (indexNumber < 0 || !LoadResult(list->search, result, document))
        return -1;
    list->entries.push_back(result);
    return 0;
}
}
