/// <summary>
/// Node of a body's list of contacts: each contact has one edge in each of its two bodies' lists,
/// pointing at the contact and at the other body.
/// </summary>
public sealed class ContactEdge
{
    public CollisionInfo Contact;
    public ContactEdge Prev;
    public ContactEdge Next;
    public Body Other;
}
