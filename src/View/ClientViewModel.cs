/*
 * Holds the display name, image path and client for one row of the platform list.
 */
using SyriNor;

namespace SyriNor.View
{
    class ClientViewModel
    {
        public ClientViewModel()
        {

        }

        public ClientViewModel(string name, string imageUrl, UmengClient client)
        {
            this.Name = name;
            this.ImageUrl = imageUrl;
            this.Client = client;
        }

        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public UmengClient Client { get; set; }
    }
}
