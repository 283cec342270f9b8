// Namespaces named by using directives of the DAOs; none of their types is used here.
namespace Wspolny.Definicje { }
namespace Wspolny.Komunikacja.Snapshot { }
namespace Wspolny.DTO.Ewid { }
namespace Wspolny.DAL.DTO.KomunikatyOneToOne { }
