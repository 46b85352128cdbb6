// Stand-in for the SimpleJSON library: MainManager only imports its namespace.
namespace SimpleJSON
{
}
