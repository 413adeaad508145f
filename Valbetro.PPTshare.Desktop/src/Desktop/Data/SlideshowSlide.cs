/*
 * Wraps a slide chosen for a new slideshow: setting SourceSlide keeps the reference and copies its
 * number, title, notes and thumbnail, so a null source throws.
 */
namespace Valbetro.PPTshare.Desktop.Data
{
    public class SlideshowSlide : Slide
    {
        private Slide _srcSlide = null;

        public Slide SourceSlide
        {
            get { return _srcSlide; }
            set
            {
                _srcSlide = value;
                _number = _srcSlide.Number;
                _title = _srcSlide.Title;
                _speakerNotes = _srcSlide.SpeakerNotes;
                _thumbImage = _srcSlide.ThumbImage;
            }
        }

        public SlideshowSlide(PPT Parent)
            : base(Parent)
        {
        }
    }
}
