/// <summary>
/// Begin-contact handler of a fixture: called with the fixture itself first, the other fixture
/// second, on the step two fixtures start touching. Returning false disables the contact.
/// </summary>
public delegate bool Callback(Collider first, Collider second, CollisionInfo contact);
