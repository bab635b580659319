// The namespace that LocEventEditorForm.2.cs aliases as SE; nothing is read through it.
namespace SnesEnums
{
}
