namespace PTCGP.Models
{
    // One card of the set, as the page lists it and saves it to localStorage.
    public class Card
    {
        public int Id { get; set; }
        public string CardName { get; set; }
        public string DisplayName { get; set; }
        public bool IsOwned { get; set; }
    }
}
