// The namespace of the HTML kit. Its parts name it in their usings; no type of it is used yet.
namespace TELTATRO.HtmlKit
{
}
